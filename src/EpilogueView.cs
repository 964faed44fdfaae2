/*
 * Runs the epilogue screen. On load it resets the skip button, hides the final fade-out sprite and
 * every child cut that carries a PrologueList, rewinding any feedback player on those cuts, and
 * records the epilogue video as unlocked. On enter it starts the first cut and subscribes to the
 * UI Submit and AnyKey actions, which drive the long-press skip button while _isPlaying is set;
 * Update does the same for mouse Click. ClickToEnd runs once: it stops music, shows the fade-out,
 * and after 0.3 seconds goes to the previous view from the Title scene or to the yearly result
 * view otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

/// <summary>
/// Epilogueâ™¯ç”»é¢
/// </summary>
public class EpilogueView : ViewBase
{
    //--------------------------------------------------------
    //Fields
    //--------------------------------------------------------
    private static EpilogueView _instance;

    //entity objects
    [SerializeField]
    private SpriteRenderer _finalFadeOut;

    [SerializeField]
    private UILongPressButton _buttonSkip;

    /// <summary>
    /// Cut switched on by OnEnter through SetActiveTrue, after OnLoad has hidden the PrologueList
    /// children of epilogueCuts.
    /// </summary>
    [SerializeField]
    private PrologueList _startPoint;

    /// <summary>
    /// Only direct children are scanned in OnLoad, and only those with a PrologueList component are
    /// hidden and reset.
    /// </summary>
    [SerializeField]
    private GameObject epilogueCuts;

    /// <summary>
    /// Executed at the start of OnQuit, before the skip press stops and the input handlers are
    /// removed.
    /// </summary>
    [SerializeField]
    private List<EventDelegate> onQuit = new List<EventDelegate>();

    /// <summary>
    /// Latches once ClickToEnd begins so repeated clicks don't start a second fade or exit
    /// coroutine; cleared in OnLoad.
    /// </summary>
    private bool _isExit;
    /// <summary>
    /// Gate for the Submit and AnyKey handlers; set in OnEnter and cleared by OnFinishAnimation,
    /// after which key presses no longer touch the skip button.
    /// </summary>
    private bool _isPlaying = true;
    private bool _isFinished;

    //--------------------------------------------------------
    //Properities
    //--------------------------------------------------------
    public static EpilogueView Instance
    {
        get { return _instance; }
    }

    public override ViewType ViewType
    {
        get { return ViewType.EpilogueView; }
    }

    //--------------------------------------------------------
    //Methods
    //--------------------------------------------------------
   
    void Awake()
    {
        // The most recently awakened instance becomes the static Instance.
        _instance = this;
    }

    /// <summary>
    /// ã‚²ãƒ¼ãƒ è¡¨ç¤ºæ™‚
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        _isExit = false;
        _buttonSkip.Reset();
        _finalFadeOut.gameObject.SetActive(false);

        for (int i = 0; i < epilogueCuts.transform.childCount; i++)
        {
            GameObject obj = epilogueCuts.transform.GetChild(i).gameObject;
            if (obj.GetComponent<PrologueList>() != null)
            {
                obj.SetActive(false);
                // A cut with an MMF_Player is restored to its initial values so the next playback
                // starts from the untouched state.
                if (obj.GetComponent<MoreMountains.Feedbacks.MMF_Player>() != null)
                {
                    obj.GetComponent<MoreMountains.Feedbacks.MMF_Player>().RestoreInitialValues();
                }
            }
        }

        //2024.07.08æœ€çµ‚è¨˜éŒ²ã§ã‚¨ãƒ”ãƒ­ãƒ¼ã‚°å‹•ç”»ã®é–‹æ”¾æžç¨®
        Managers.Instance.CurTotalCollection.RecordTotalCollection_Video(ViewType);
    }

    /// <summary>
    /// ã‚²ãƒ¼ãƒ é–‹å§‹æ™‚
    /// </summary>
    public override void OnEnter()
    {
        _isPlaying = true;
        _startPoint.SetActiveTrue();

        // Each subscription here must be matched by the removal in OnQuit; a second += without it
        // would add the handler twice.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").started += OnSkip;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").canceled += OnSkipCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").started += OnAnyKey;
        // Releasing AnyKey shares OnSkipCancel with Submit, so letting go of either key stops the
        // press.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").canceled += OnSkipCancel;
    }

    /// <summary>
    /// ç”»é¢ã®çµ‚äº†æ™‚
    /// </summary>
    public override void OnQuit()
    {
        EventDelegate.Execute(onQuit);
        _buttonSkip.StopPress();

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").started -= OnSkip;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").canceled -= OnSkipCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").started -= OnAnyKey;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").canceled -= OnSkipCancel;
    }

    public void OnFinishAnimation()
    {
        _isPlaying = false;
        _isFinished = true;
    }

    void Update()
    {
        // While any popup is open, mouse input and cursor updates are skipped entirely.
        if (PopupBase.Popups.Count > 0) return;

        if (Pointer.current.delta.magnitude != 0)
            MouseControl.SetCursor(MouseCursorType.Default);

        // Holding Click calls StartPress(true) every frame and the release frame calls StopPress;
        // Submit also passes true, while AnyKey passes false.
        if(Managers.Instance.InputActions.FindActionMap("UI").FindAction("Click").IsPressed())
        {
            _buttonSkip.StartPress(true);
        }
        else if(Managers.Instance.InputActions.FindActionMap("UI").FindAction("Click").WasReleasedThisFrame())
        {
            _buttonSkip.StopPress();
        }
    }

    /// <summary>
    /// (Button)Epilogueçµ‚äº†ãƒœã‚¿ãƒ³æŠ¼ä¸‹
    /// </summary>
    public void ClickToEnd()
    {
        if (_isExit) return;

        _isExit = true;
        _buttonSkip.gameObject.SetActive(false);
        SoundManager.Instance.StopBGM();
        _finalFadeOut.gameObject.SetActive(true);

        StartCoroutine(DelayExit());
    }

    IEnumerator DelayExit()
    {
        // The wait lets the fade-out sprite enabled in ClickToEnd show before the view switches.
        yield return new WaitForSeconds(0.3f);

        string sceneName = ViewSceneTable.GetSceneName(ViewType);

        // From the Title scene it returns to the previous view; from any other scene it continues
        // to the yearly result view.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Title")
            ViewLoader.Instance.LoadPrevView();
        else
            ViewLoader.Instance.LoadView(ViewType.YearlyResultView);
    }

    void OnSkip(InputAction.CallbackContext context)
    {
        if (!_isPlaying)
            return;

        _buttonSkip.StartPress(true);
    }

    void OnAnyKey(InputAction.CallbackContext context)
    {
        if (!_isPlaying)
            return;

        _buttonSkip.StartPress(false);
    }

    void OnSkipCancel(InputAction.CallbackContext context)
    {
        if (!_isPlaying)    
            return;

        _buttonSkip.StopPress();
    }
}
