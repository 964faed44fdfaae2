/*
 * Drives the free-mode menu, where the player starts a new run at a chosen difficulty or continues
 * the saved one. OnLoad reads the free-mode save slot and its weekly data through ES3 when the
 * slot key exists, shows the continue button when a continuable run exists, and fills the
 * description panel. Hovering the start or continue button sets _isHoverContinue, which decides
 * both what the panel shows and what ClickToStart does. OnEnter subscribes Cancel, Execute and
 * Navigate input, which go back, start, or step the difficulty, each ignored while a popup is
 * open; OnQuit removes them.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// ãƒ•ãƒªãƒ¼ãƒ¢ãƒ¼ãƒ‰ç”»é¢
/// </summary>
public class FreeModeView : ViewBase
{
    [SerializeField]
    private UILabel _labelStageTitle;

    [SerializeField]
    private UILabel _labelStageNum;

    [SerializeField]
    private UILabel _labelStartButton;
    //--------------------------------------------------------

    [SerializeField]
    private UIButton _btn_start;

    [SerializeField]
    private UIButton _btn_continue;

    [SerializeField]
    private UITable _tableButtons;

    [SerializeField]
    private UILabel _textCurrentDifficulty;

    /// <summary>
    /// Index 0 steps the difficulty down and index 1 steps it up, as RefreshDescriptionPanel shows
    /// each only when that step is possible.
    /// </summary>
    [SerializeField]
    private UIButton[] _btnDifficultyNav;

    [SerializeField]
    private UILabel _labelContinueWeekNum;

    [SerializeField]
    private UILabel _labelContinueWeekTitle;


    private static FreeModeView _instance;


    /// <summary>
    /// Difficulty for a new run, kept between EASY and HARD by DifficultyUp and DifficultyDown;
    /// cast to int to index _strDifficulty.
    /// </summary>
    private DifficultyType _currentDifficulty;
    /// <summary>
    /// Difficulty of the saved run, read from the weekly record in OnLoad and shown only while
    /// continue is hovered.
    /// </summary>
    private DifficultyType _savedDifficulty;
    /// <summary>
    /// Assigned in OnLoad only when the slot key exists; the continue panel and ContinueFreemode
    /// read it.
    /// </summary>
    private SaveSlotInfo _curSaveSlotInfo;
    
    //--------------------------------------------------------
    private static readonly string[] _strDifficulty =
    {
        "STRSYS_UI_DIFFICULTY_EASY_NAME",
        "STRSYS_UI_DIFFICULTY_NORMAL_NAME",
        "STRSYS_UI_DIFFICULTY_HARD_NAME",
    };


    /// <summary>
    /// True after hovering continue and false after hovering new game; picks the panel content and
    /// the ClickToStart action, and blocks difficulty changes.
    /// </summary>
    private bool _isHoverContinue;

    [SerializeField]
    private GameObject _imgBackground;

    private Vector2 _mouseDelta;
    /// <summary>
    /// True from OnLoad until OnEnter and again after OnQuit.
    /// </summary>
    private bool _isLoading;

    //--------------------------------------------------------
    //Properities
    //--------------------------------------------------------
    public static FreeModeView Instance
    {
        get { return _instance; }
    }


    public override ViewType ViewType
    {
        get { return ViewType.FreeModeView; }
    }

    void Awake()
    {
        //ãƒœã‚¿ãƒ³ã«è§¦ã‚ŒãŸã‚‰ãƒ›ãƒãƒ•ãƒ©ã‚°ã‚’å¤‰ãˆã‚‹ã€‚
        UIButtonCallbackController buttonController;

        // Each hover callback is attached only if the button carries a UIButtonCallbackController.
        buttonController = _btn_start.GetComponent<UIButtonCallbackController>();
        if (buttonController != null)
        {
            buttonController.SetCallbackHover(() =>
            {
                HoverNewGame();
            });
        }

        buttonController = _btn_continue.GetComponent<UIButtonCallbackController>();
        if (buttonController != null)
        {
            buttonController.SetCallbackHover(() =>
            {
                HoverContinue();
            });
        }
    }

    private void LateUpdate()
    {
        Vector2 mousePosition = Mouse.current.position.ReadValue();
        _mouseDelta = mousePosition;

        // The background moves opposite the pointer by 0.005 per pixel of screen position, e.g. a
        // pointer at (1000, 500) puts it at (-5, -2.5, 0).
        _imgBackground.transform.localPosition = -new Vector3(_mouseDelta.x * 0.005f, _mouseDelta.y * 0.005f, 0);
    }

    /// <summary>
    /// ã‚²ãƒ¼ãƒ è¡¨ç¤ºæ™‚
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        _isLoading = true;
        //ãƒ•ãƒªãƒ¼ã§ã€ç¶šãã‹ã‚‰ã®é–‹å§‹ã‚’é¸ã‚“ã å ´åˆã®æƒ…å ±ã‚’è§£æž
        //ç¶šãã‹ã‚‰è¡¨ç¤ºæ™‚
        var slotKey = string.Format("{0}{1:D2}", DIConstants.SaveKeyPrefix_slotInfo,
            DIConstants.FreemodeSlotNumber);
        // Keys are a prefix followed by the free-mode slot number as two digits, e.g. 3 becomes
        // 03; the weekly data under the same slot is loaded without its own existence check.
        if (ES3.KeyExists(slotKey, DIConstants.SaveFilePath))
        {
            _curSaveSlotInfo = ES3.Load<SaveSlotInfo>(slotKey, DIConstants.SaveFilePath);

            var weekly_data = ES3.Load<FmWeeklyRecordData>(
                string.Format("{0}{1:D2}", DIConstants.SaveKeyPrefix_weeklyDataFM, DIConstants.FreemodeSlotNumber),
                DIConstants.SaveFilePath);

            // The stored difficulty is an int and is cast back to DifficultyType for display.
            _savedDifficulty = (DifficultyType)weekly_data.curDifficulty;

            _labelContinueWeekNum.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"),
                                            _curSaveSlotInfo.curWeek)
                                        ?? "";
            _labelContinueWeekTitle.text = Localization.Get(_curSaveSlotInfo.curWeekTitleKey);
        }

        //ç¶šãã‹ã‚‰ã«ã™ã‚‹ã‹ã®ãƒœã‚¿ãƒ³éžè¡¨ç¤ºåˆ¶å¾¡
        _btn_continue.gameObject.SetActive(CommonMethods.HasContinuableFreemode);
        //èª¬æ˜Žãƒ‘ãƒãƒ«è¡¨ç¤º
        RefreshDescriptionPanel();

        gameObject.SetActive(true);
        // Reposition after toggling the continue button so the table lays out only the visible
        // buttons.
        _tableButtons.Reposition();
    }

    public override void OnEnter()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed += OnExecute;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate").performed += OnNavigate;
        
        // Clears the loading flag once input handlers are attached.
        _isLoading = false;
    }

    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed -= OnExecute;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate").performed -= OnNavigate;

        _isLoading = true;
    }

    public void HoverContinue()
    {
        _isHoverContinue = true;
        RefreshDescriptionPanel();
    }

    public void HoverNewGame()
    {
        _isHoverContinue = false;
        RefreshDescriptionPanel();
    }

    /// <summary>
    /// (Button)æˆ»ã‚‹ãƒœã‚¿ãƒ³æŠ¼ä¸‹
    /// </summary>
    public void GoBack()
    {
        ViewLoader.Instance.LoadPrevView();
    }

    /// <summary>
    /// (Button)NEWGAMEã¨ã€å„é›£æ˜“åº¦ã®CONTINUEæŠ¼ä¸‹
    /// é¸æŠžæ‰€ã«å¿œã˜ãŸå‡¦ç†åˆ†ã‘ã‚’ã™ã‚‹
    /// </summary>
    public void ClickToStart()
    {
        // Routes by the last hovered button rather than by which button fired, so the hover
        // callbacks must run before the click.
        if (_isHoverContinue)
        {
            ContinueFreemode();
        }
        else
        {
            StartNewFreemode();
        }
    }

    /// <summary>
    /// æœ¬æ–‡(æœ€åˆã‹ã‚‰ã«è¨­å®šã—ãŸå ´åˆ)
    /// </summary>
    public void StartNewFreemode()
    {
        // With no continuable run, starts at once; otherwise the confirm popup must return Ok
        // first, and cancelling does nothing.
        if (!CommonMethods.HasContinuableFreemode)
        {
            GoStartNewGameOnFreeMode();
            return;
        }

        var title = Localization.Get("STRSYS_UI_TITLE_FMODE_TITLE");
        var desc = Localization.Get("STRSYS_UI_TITLE_FMODE_DESC");
        var descSub = "";
        var btnOkText = Localization.Get("STRSYS_UI_TITLE_START");
        var btnCancelText = Localization.Get("STRSYS_UI_TITLE_CANCEL");

        //2024.07.11 æ–°è¦ãƒã‚°å¯¾ç­–
        OkCancelPopup.ShowWithDescsub(title, desc, descSub, btnOkText, btnCancelText,
            resultOnNewGamePopup =>
            {
                if (resultOnNewGamePopup == PopupResultType.Ok)
                {
                    GoStartNewGameOnFreeMode();
                }
            });
    }

    public void ContinueFreemode()
    {
        // The week label and title repeat the saved slot info loaded in OnLoad.
        var weekCount = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), _curSaveSlotInfo.curWeek) ?? "";
        var cancelBtn = Localization.Get("STRSYS_UI_COMMON_CANCEL");
        var okBtn = Localization.Get("STRSYS_UI_COMMON_LOAD_BTN");
        var title = weekCount + " : " + Localization.Get(_curSaveSlotInfo.curWeekTitleKey);
        var desc = Localization.Get("STRSYS_UI_CONFIRM_CONTINUE_DESC");

        OkCancelPopup.Show(title, desc, okBtn, cancelBtn, result =>
        {
            //2024.07.9 ãƒ­ãƒ¼ãƒ‰æ™‚ã«ãƒ‡ãƒ¼ã‚¿è¡¨ç¤ºã‚’é€±åˆ‡æ›¿ã‚ˆã‚Šå‰ã«
            if (result == PopupResultType.Ok)
            {
                // Loads the stage view with the free-mode load key, then plays the load sound.
                ViewLoader.Instance.LoadView(ViewType.StageView, (int)KeyForViewLoader.STAGE_LOAD_FM_FREE);
                SoundManager.Instance.PlaySoundByName("sfx_file_load");
            }
        });
    }

    //åˆè€ƒæŸ»ä¼šå ´
    private void GoStartNewGameOnFreeMode()
    {
        var diff = _currentDifficulty;

        //å¯¾å±€BGMã‚’æ­¢ã‚ã‚‹ã®ã§ã‚¿ã‚¤ãƒˆãƒ«BGMã«æˆ»ã™
        SoundManager.Instance.StopBGM();

        //å¤±æ•—æ™‚ã®å…¥åº—æ•°æ¸›å°‘ç¢ºç‡ã®åæ˜ 
        KeyForViewLoader key;
        // Any difficulty outside the three cases falls back to the easy key.
        switch (diff)
        {
            case DifficultyType.EASY:
                key = KeyForViewLoader.STAGE_NEW_FM_EASY;
                break;
            case DifficultyType.NORMAL:
                key = KeyForViewLoader.STAGE_NEW_FM_NORMAL;
                break;
            case DifficultyType.HARD:
                key = KeyForViewLoader.STAGE_NEW_FM_HARD;
                break;
            default:
                key = KeyForViewLoader.STAGE_NEW_FM_EASY;
                break;
        }
        
        // The continuable flag is cleared before the new stage view loads.
        CommonMethods.SetContinuableFmFlag(false);

        //å®Ÿç¸¾å‡¦ç†_ãƒ•ãƒªãƒ¼ãƒ¢ãƒ¼ãƒ‰ã®åˆãƒ—ãƒ¬ã‚¤
        Managers.Instance.Achievments.Check_ByFirstFreeMode();

        ViewLoader.Instance.LoadView(ViewType.StageView, (int)key);
    }

    /// <summary>
    /// èª¬æ˜Žãƒ‘ãƒãƒ«ã®æ›´æ–°
    /// </summary>
    public void RefreshDescriptionPanel()
    {
        // Continue mode hides both arrows and shows the saved week and difficulty; new-game mode
        // shows each arrow only when a step is possible, e.g. NORMAL shows both and EASY shows
        // only index 1.
        if (_isHoverContinue)
        {
            //æ–‡ç« éƒ¨åˆ†ã®æ›´æ–°
            _labelStartButton.text = Localization.Get("STRSYS_UI_COMMON_CONTINUE_TITLE");

            _btnDifficultyNav[0].gameObject.SetActive(false);
            _btnDifficultyNav[1].gameObject.SetActive(false);

            // A null title key falls back to an empty key.
            _labelStageTitle.text = Localization.Get(_curSaveSlotInfo.curWeekTitleKey ?? "");
            _labelStageNum.text = $"{_curSaveSlotInfo.curWeek}";

            _textCurrentDifficulty.text = Localization.Get(_strDifficulty[(int)_savedDifficulty]);
        }
        else
        {
            _labelStartButton.text = Localization.Get("STRSYS_UI_TITLE_START");

            {
                _btnDifficultyNav[0].gameObject.SetActive(false);
                _btnDifficultyNav[1].gameObject.SetActive(false);

                if (_currentDifficulty != DifficultyType.EASY) //ä¸‹é™
                {
                    _btnDifficultyNav[0].gameObject.SetActive(true);
                }

                if (_currentDifficulty != DifficultyType.HARD) //ä¸Šé™
                {
                    _btnDifficultyNav[1].gameObject.SetActive(true);
                }
            }
            _labelStageTitle.text = Localization.Get("themeInfoFM_title_sprExclusive");
            _labelStageNum.text = "-";

            _textCurrentDifficulty.text = Localization.Get(_strDifficulty[(int)_currentDifficulty]);
        }
    }

    /// <summary>
    /// (Button)é›£é€š->ãƒ€ã‚¤ãƒ¤ãƒ¢ãƒ³ãƒ‰
    /// </summary>
    public void DifficultyUp()
    {
        if (_isHoverContinue) return;

        // Stops at HARD, the upper bound.
        if (_currentDifficulty == DifficultyType.HARD) return;

        _currentDifficulty++;

        RefreshDescriptionPanel();
    }

    /// <summary>
    /// (Button)ãƒ€ã‚¤ãƒ¤ãƒ¢ãƒ³ãƒ‰->é›£é€š
    /// </summary>
    public void DifficultyDown()
    {
        if (_isHoverContinue) return;

        // Stops at EASY, the lower bound.
        if (_currentDifficulty == DifficultyType.EASY) return;

        _currentDifficulty--;

        RefreshDescriptionPanel();
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0) return;

        GoBack();
    }

    private void OnExecute(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0) return;

        ClickToStart();
    }

    private void OnNavigate(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0) return;

        // Only horizontal input beyond 0.75 changes difficulty, e.g. (0.8, 0.3) steps up while
        // (0.5, 0) or mostly vertical input does nothing.
        var direction = context.ReadValue<Vector2>();
        //Key Press
        if (direction.x > .75f)
        {
            DifficultyUp();
        }
        else if (direction.x < -.75f)
        {
            DifficultyDown();
        }
    }
}
