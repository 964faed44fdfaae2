/*
 * Ends the trial with a screen that waits for Submit and then asks, in a two-button popup, whether
 * to return to the title or open a store page. Returning stops the music, shows a fade sprite and
 * loads the title view 0.3 seconds later. Submit is ignored from OnEnter until OnFinishAnimation
 * is called, and also while any popup is open.
 */
using System.Collections;
using UnityEngine;

public class EpilogueTrialView : ViewBase
{
    private static EpilogueTrialView _instance;
    public static EpilogueTrialView Instance { get { return _instance; } }

    public override ViewType ViewType { get { return ViewType.EpilogueTrialView; } }

    [SerializeField] private SpriteRenderer _finalFadeOut;

    /// <summary>
    /// Set once the title exit starts, so later clicks or Submit presses neither reopen the popup
    /// nor start a second exit.
    /// </summary>
    private bool _isExit = false;
    /// <summary>
    /// True from OnEnter until OnFinishAnimation; while it is true, Update does not react to
    /// Submit.
    /// </summary>
    private bool _isPlaying = false;

    private void Awake()
    {
        _instance = this;
    }

    public override void OnLoad(int paramKeyInt = -1)
    {

    }

    public override void OnEnter()
    {
        _isPlaying = true;       
    }
    
    public override void OnQuit()
    {

    }

    public void OnFinishAnimation()
    {
        _isPlaying = false;
    }

    void Update()
    {
        // Skips input whenever any popup is shown, so this screen does not react to Submit while
        // the confirm popup is up.
        if (PopupBase.Popups.Count > 0)
            return;

        if(_isPlaying == false)
        {
            if(Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Submit", false).WasPressedThisFrame() == true)
            {
                ClickGoTitle();
            }
        }
    }

    public void ClickGoTitle()
    {
        if (_isExit)
            return;

        OkCancelPopup.Show(
                    Localization.Get("STRSYS_UI_BACKTITLE_DESC_MAIN"),
                    Localization.Get("STRSYS_UI_EPILOGUE_TRIAL_DESC"),
                    Localization.Get("STRSYS_UI_BACKTITLE_TITLE"),
                    Localization.Get("STRSYS_UI_EPILOGUE_TRIAL_WISHLIST"),
                    (PopupResultType result) =>
                    {
                        // Ok leads back to the title. Cancel opens the store page in the browser
                        // and leaves this screen in place. Any other result does nothing.
                        if (result == PopupResultType.Ok)
                        {
                            GoTitle();
                        }
                        else if (result == PopupResultType.Cancel)
                        {
                            Application.OpenURL("https://store.steampowered.com/app/YOUR_STEAM_APP_ID/");
                        }
                    }
                );
    }

    private void GoTitle()
    {
        _isExit = true;

        SoundManager.Instance.StopBGM();
        _finalFadeOut.gameObject.SetActive(true);

        StartCoroutine(DelayExit());
    }

    private IEnumerator DelayExit()
    {
        // The short delay lets the fade sprite show before the title view is loaded.
        yield return new WaitForSeconds(.3f);
        ViewLoader.Instance.LoadView(ViewType.TitleView, -1, null);
    }
}
