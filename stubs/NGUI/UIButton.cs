// Stand-in for NGUI's UIButtonColor, UIButton, UIToggle, UISlider, UIInput and UIKeyNavigation (plain, for running the game's scripts without the engine).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Holds the button's visual state (normal, disabled, ...); it tints nothing.</summary>
public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Disabled,
    }

    private State mState = State.Normal;
    private bool mInitDone;

    protected virtual void Awake()
    {
        if (!mInitDone) OnInit();
    }

    /// <summary>One-time set-up, run on Awake.</summary>
    protected virtual void OnInit()
    {
        mInitDone = true;
    }

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
    }
}

/// <summary>
/// A button: a click runs its onClick list (with UIButton.current set to it) while it is enabled.
/// The stand-in-only Click() makes that click.
/// </summary>
public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick list is running, else null.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    private bool mIsEnabled = true;

    /// <summary>Whether the button takes clicks; setting it also sets the Normal or Disabled state.</summary>
    public bool isEnabled
    {
        get => enabled && mIsEnabled;
        set
        {
            mIsEnabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }

    /// <summary>
    /// Stand-in only (the host's click, as NGUI's camera would make it with the left mouse
    /// button): sends OnClick to every script of the button's object, as the game hooks clicks,
    /// so this button runs onClick. Nothing happens while the object is inactive.
    /// </summary>
    public void Click()
    {
        if (!gameObject.activeInHierarchy) return;
        int touch = UICamera.currentTouchID;
        UICamera.currentTouchID = -1;
        try
        {
            NGUIMessage.Send(gameObject, "OnClick");
        }
        finally
        {
            UICamera.currentTouchID = touch;
        }
    }
}

/// <summary>
/// A checkbox. Until it starts, value follows startsActive; Set changes it and, if told to
/// notify, runs onChange with UIToggle.current set.
/// </summary>
public class UIToggle : UIWidgetContainer
{
    /// <summary>The toggle whose onChange list is running, else null.</summary>
    public static UIToggle current;

    public bool startsActive = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive;
    private bool mStarted;

    private void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = startsActive;
    }

    public bool value
    {
        get => mStarted ? mIsActive : startsActive;
        set => Set(value, true);
    }

    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            startsActive = state;
            return;
        }
        if (mIsActive == state) return;
        mIsActive = state;
        if (!notify) return;
        var prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = prev;
        }
    }
}

/// <summary>A slider holding its value (0 to 1) and its foreground widget.</summary>
public class UISlider : UIWidgetContainer
{
    private UIWidget mForeground;
    private float mValue = 1f;

    /// <summary>
    /// The bar's foreground widget. Where none was set, a blank one is made under the slider, as
    /// a slider with blank art has.
    /// </summary>
    public UIWidget foregroundWidget
    {
        get
        {
            if (mForeground == null)
            {
                var go = new GameObject("Foreground");
                go.transform.SetParent(transform, false);
                mForeground = go.AddComponent<UIWidget>();
            }
            return mForeground;
        }
        set => mForeground = value;
    }

    public float value
    {
        get => mValue;
        set => mValue = Mathf.Clamp01(value);
    }
}

/// <summary>A text input field holding its text.</summary>
public class UIInput : MonoBehaviour
{
    private string mValue = "";

    public string value
    {
        get => mValue;
        set => mValue = value ?? "";
    }
}

/// <summary>
/// Keyboard/controller navigation links to the neighbours in each direction. With startsSelected,
/// enabling it hovers and selects its object unless an active object is selected already.
/// </summary>
public class UIKeyNavigation : MonoBehaviour
{
    public bool startsSelected = false;
    public GameObject onUp;
    public GameObject onDown;
    public GameObject onLeft;
    public GameObject onRight;

    protected virtual void OnEnable()
    {
        if (startsSelected && !NGUITools.GetActive(UICamera.selectedObject))
        {
            UICamera.hoveredObject = gameObject;
            UICamera.selectedObject = gameObject;
        }
    }
}
