/*
 * Shows a detail card for either a quest or a happening case in a single popup created on first
 * use. Each Show call toggles: if the popup is already visible, it closes instead. While open, it
 * closes on any key press and on phase changes. Closing plays the visible card's position and
 * scale tweens in reverse and finishes only when the position tween ends. A flag makes repeated
 * Close calls do nothing while that runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfoPopup : FunctionPopupBase
{
    private static QuestInfoPopup _instance;
    public static QuestInfoPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<QuestInfoPopup>("Prefabs/UI/Popups/QuestInfoPopup", null);
            }
            return _instance;
        }
    }

    [SerializeField]
    private UIQuestCardBase _questCard;

    [SerializeField]
    private UIHappeningCardBase _hpnCard;

    private Action _callbackClose;

    private bool _isAnimatingToClose;

    public void InitPopup()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowQuestInfo(Quest refQuest, Action callbackClose = null)
    {
        // A second call while visible acts as a close, not as a refresh with the new quest.
        if (this.gameObject.activeSelf) { this.Close(); return; }

        this._callbackClose = callbackClose;

        // Only one of the two cards is active at a time; Close and CloseAtPhaseChanged pick their
        // tweens from whichever one is active.
        _questCard.gameObject.SetActive(true);
        _hpnCard.gameObject.SetActive(false);

        _questCard.SetQuestInfo(refQuest);
        base.Show(null);

        PhaseManager.Instance.OnPhaseChanged += CloseAtPhaseChanged;

        // Any key press now closes the popup; Close removes this handler straight away, so it
        // fires only once.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").performed += OnCancel;

        SoundManager.Instance.PlaySoundByName("sfx_window_open", 0f);
    }

    public void ShowHpnInfo(HappeningCase refHpnCase, Action callbackClose = null)
    {
        if (this.gameObject.activeSelf) { this.Close(); return; }

        this._callbackClose = callbackClose;

        _questCard.gameObject.SetActive(false);
        _hpnCard.gameObject.SetActive(true);

        _hpnCard.SetHpnCaseInfo(refHpnCase);
        base.Show(null);

        PhaseManager.Instance.OnPhaseChanged += CloseAtPhaseChanged;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").performed += OnCancel;
    }

    private void CloseAtPhaseChanged(PhaseType type)
    {
        if (_questCard.gameObject.activeSelf)
        {
            // An enabled tween means the card is still animating, so the phase change is ignored
            // and the popup stays open.
            if (_questCard.GetComponent<TweenPosition>().enabled == false)
                this.Close();
        }
        else if (_hpnCard.gameObject.activeSelf)
        {
            if (_hpnCard.GetComponent<TweenPosition>().enabled == false)
                this.Close();
        }
    }

    public override void Close(Action callback = null)
    {
        if (_isAnimatingToClose)
            return;

        // Removed before the animation starts so key presses during the close animation don't call
        // Close again.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").performed -= OnCancel;

        TweenPosition twP = new TweenPosition();
        TweenScale twS = new TweenScale();

        if (_questCard.gameObject.activeSelf)
        {
            twP = _questCard.GetComponent<TweenPosition>();
            twS = _questCard.GetComponent<TweenScale>();
        }
        else if (_hpnCard.gameObject.activeSelf)
        {
            twP = _hpnCard.GetComponent<TweenPosition>();
            twS = _hpnCard.GetComponent<TweenScale>();
        }

        _isAnimatingToClose = true;
        if (twP != null)
        {
            twP.PlayReverse();
            twS.PlayReverse();

            EventDelegate eventClose = new EventDelegate(delegate ()
            {
                PhaseManager.Instance.OnPhaseChanged -= CloseAtPhaseChanged;
                base.Close(null);
                _isAnimatingToClose = false;
            });

            // SetOnFinished replaces any earlier finish handlers; the added handler then removes
            // eventClose, so later plays of this tween don't close the popup again.
            twP.SetOnFinished(eventClose);
            twP.AddOnFinished(delegate ()
            {
                twP.RemoveOnFinished(eventClose);
            });
        }
        else
        {
            PhaseManager.Instance.OnPhaseChanged -= CloseAtPhaseChanged;
            base.Close(null);
            _isAnimatingToClose = false;
        }
    }

    private void OnCancel(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        this.Close();
    }
}
