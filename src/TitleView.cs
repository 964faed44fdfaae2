/*
 * Drives the title screen. It plays the opening Spine animation, waits for any key to reveal the
 * menu, and routes menu clicks to new game, continue, save/load, credits, settings, extras, quit
 * or external links. titleMenuMode gates input: it is 0 before the menu is shown, 1 while the menu
 * is usable and 2 while settings cover it. _isAnimating blocks input during the opening, and
 * _isLoading is set by some actions once they request another view. When the menu appears, the
 * input hook moves from AnyKey to Cancel, and OnQuit removes the Cancel hook.
 */
using Spine.Unity;
using OutlineFx;
using Zenvelin.UGUIComponentsForSettings;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Threading;

public class TitleView : ViewBase
{
    public override ViewType ViewType
    {
        get { return ViewType.TitleView; }
    }

    public SkeletonAnimation titleAnimation;
    public GameObject titleUISet;
    public GameObject titleMenuSet;
    public UIInput _inputfield;

    int titleMenuMode;

    [SerializeField] UILabel _demoLabel;
    [SerializeField] UILabel _versionInfo;
    [SerializeField] UnityEngine.U2D.SpriteAtlas _atlasTitle;
    [SerializeField] SpriteMask _biMask;
    [SerializeField] GameObject _subTitleObj;
    [SerializeField] UILabel _newGame;
    [SerializeField] UILabel _loadGame;
    [SerializeField] UILabel _continueGame;
    [SerializeField] UIGrid _menuGrid;
    [SerializeField] GameObject[] _snsButtons;
    [SerializeField] UIGrid _snsGrid;
    [SerializeField] UILanguageControl _langueCon;

    InputActionAsset actions;
    bool _isLoading;
    bool _isAnimating;

    /// <summary>
    /// Passed to CommonMethods.StartNewGame; GetTitleNumber can overwrite it from the input field.
    /// </summary>
    public int startingWeekNoForTest = 1;

    private void Awake()
    {
        actions = Managers.Instance.InputActions;
        // Title UI, menu and input field start hidden, and the opening coroutine reveals the UI
        // later.
        titleUISet.SetActive(false);
        titleMenuSet.SetActive(false);
        _inputfield.gameObject.SetActive(false);

        // Table data and the achievement and collection dictionaries are prepared in Awake, ahead
        // of the opening coroutine and the menu setup.
        TableDataManager.Instance.LoadTableDatas();
        Managers.Instance.Achievments.InitAchieveDict();
        Managers.Instance.CurTotalCollection.InitDicts();

        // The mask sprite name comes from a localization key, so the mask follows the current
        // language; RefreshTitleMenu repeats this lookup.
        Sprite maskSprite = _atlasTitle.GetSprite(Localization.Get("SPRITE_UI_TITLE_DUNGEONINN_MASK"));
        _biMask.sprite = maskSprite;

        // The 0.4 s delay keeps the skeleton frozen at timeScale 0 before the opening plays.
        StartCoroutine(PlayTitleAnimation(0.4f));

        _demoLabel.text = DIConstants.GetDemoLabelForTitle;
        _demoLabel.transform.parent.gameObject.SetActive(DIConstants.ShowBuildInfoObj);
        _versionInfo.text = DIConstants.GetVersionInfo;
        // The subtitle shows only in the PROLOGUE build type.
        _subTitleObj.SetActive(DIConstants.CurBuildType == GameBuildType.PROLOGUE);

        SetSnsButtons();

        SettingsPopup.Instance.Init();
    }

    /// <summary>
    /// For Chinese system languages, button 0 and buttons 3 and up are shown while 1 and 2 are
    /// hidden; for other languages 0 to 2 are shown and 3 and up are hidden. Indices 0 and 6 are
    /// then overridden by build type and platform, so the array needs at least seven entries. For
    /// example, with seven buttons, a non-Chinese PlatformType.STEAM build ends with 0, 1 and 2
    /// visible and 3 to 6 hidden.
    /// </summary>
    void SetSnsButtons()
    {
        var system = Thread.CurrentThread.CurrentCulture;
        var systemLanguage = Application.systemLanguage;
        bool isChinese = systemLanguage == SystemLanguage.Chinese;
        bool isChineseSimplified = systemLanguage == SystemLanguage.ChineseSimplified;
        if (isChinese || isChineseSimplified)
        {
            for (int i = 0; i < _snsButtons.Length; i++)
            {
                if (i == 0 || i >= 3)
                    _snsButtons[i].SetActive(true);
                else
                    _snsButtons[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < _snsButtons.Length; i++)
            {
                if (i < 3)
                    _snsButtons[i].SetActive(true);
                else
                    _snsButtons[i].SetActive(false);
            }
        }

        // Exhibition builds show both store buttons, 0 and 6, whatever the language or platform.
        if (DIConstants.CurBuildType == GameBuildType.EXHIBITION)
        {
            _snsButtons[0].SetActive(true);
            _snsButtons[6].SetActive(true);
        }
        else
        {
            _snsButtons[0].SetActive(DIConstants.CurPlatform == PlatformType.STEAM);
            _snsButtons[6].SetActive(DIConstants.CurPlatform == PlatformType.STOVE);
        }

        // The grid layout is recomputed once all visibility changes are done.
        _snsGrid.Reposition();
    }

    public override void OnLoad(int paramKeyInt = -1)
    {

    }

    /// <summary>
    /// The hook goes on AnyKey's canceled phase, so the menu opens when the key is released rather
    /// than when it is pressed.
    /// </summary>
    public override void OnEnter()
    {
        _isLoading = false;
        var action = actions.FindActionMap("UI").FindAction("AnyKey");
        action.canceled += OnAnyKey;
    }

    public override void OnQuit()
    {
        var action = actions.FindActionMap("UI").FindAction("Cancel");
        action.performed -= OnCancel;
    }

    /// <summary>
    /// Input stays blocked and the title UI stays hidden until track 0's opening completes, because
    /// that is when the callback clears _isAnimating.
    /// </summary>
    IEnumerator PlayTitleAnimation(float delayTime)
    {
        titleAnimation.timeScale = 0;
        _isAnimating = true;
        yield return new WaitForSeconds(delayTime);

        StartTitleAnimation(() =>
        {
            titleUISet.SetActive(true);
            _isAnimating = false;
        });
    }

    public void StartTitleAnimation(System.Action callback = null)
    {
        titleAnimation.timeScale = 1;

        // Track 0 plays the one-shot opening and then loops idle. Track 1 loops the clouds on its
        // own, so they keep playing through that switch.
        Spine.TrackEntry open = titleAnimation.state.SetAnimation(0, "opening", false);
        titleAnimation.state.SetAnimation(1, "clouds_idle", true);

        open.Complete += entry =>
        {
            titleAnimation.timeScale = 1;
            titleAnimation.state.SetAnimation(0, "idle", true);

            callback?.Invoke();
        };
    }

    /// <summary>
    /// The mode-0 guard and the removal of the AnyKey hook make this run only once. After that,
    /// Cancel leads to the quit path.
    /// </summary>
    public void ShowTitleMenu()
    {
        if (_isAnimating)
            return;

        if (titleMenuMode != 0)
            return;

        titleMenuSet.SetActive(true);
        SetMenuBtnsForPlaying();
        CommonMethods.LoadCurTotalCollection();
        titleMenuMode = 1;

        var action = actions.FindActionMap("UI").FindAction("AnyKey");
        action.canceled -= OnAnyKey;

        action = actions.FindActionMap("UI").FindAction("Cancel");
        action.performed += OnCancel;
    }


    /// <summary>
    /// Turning the menu off and on re-runs OnDisable and OnEnable on its components, and the
    /// localized mask sprite is picked again.
    /// </summary>
    public void RefreshTitleMenu()
    {
        titleMenuSet.SetActive(false);
        titleMenuSet.SetActive(true);

        Sprite maskSprite = _atlasTitle.GetSprite(Localization.Get("SPRITE_UI_TITLE_DUNGEONINN_MASK"));
        _biMask.sprite = maskSprite;
    }

    /// <summary>
    /// A fresh player sees only New Game; a player with no continuable stage sees only Load;
    /// otherwise Continue is shown at size 60 and Load at the smaller 44. The first visible entry
    /// becomes NGUI's hovered object and gets its hover state set directly.
    /// </summary>
    private void SetMenuBtnsForPlaying()
    {
        int normalMenuSize = 60;
        int abnormalMenuSize = 44;

        if (CommonMethods.IsReadyToPlayNewGame)
        {
            _continueGame.gameObject.SetActive(false);
            _loadGame.gameObject.SetActive(false);
            _newGame.gameObject.SetActive(true);
            _newGame.fontSize = normalMenuSize;
            UICamera.hoveredObject = _newGame.gameObject;
            _newGame.GetComponent<UIButtonTitleMenu>().SetActiveHoverDirectly();

            Managers.Instance.CurTotalCollection.SetHasNoMainDataInSaveFile();
        }
        else if (!CommonMethods.HasContinuableStage)
        {
            _continueGame.gameObject.SetActive(false);
            _loadGame.gameObject.SetActive(true);
            _loadGame.fontSize = normalMenuSize;
            _newGame.gameObject.SetActive(false);
            UICamera.hoveredObject = _loadGame.gameObject;
            _loadGame.GetComponent<UIButtonTitleMenu>().SetActiveHoverDirectly();
        }
        else
        {
            _continueGame.gameObject.SetActive(true);
            _continueGame.fontSize = normalMenuSize;
            _loadGame.gameObject.SetActive(true);
            _loadGame.fontSize = abnormalMenuSize;
            _newGame.gameObject.SetActive(false);
            UICamera.hoveredObject = _continueGame.gameObject;
            _continueGame.GetComponent<UIButtonTitleMenu>().SetActiveHoverDirectly();
        }

        // Grid repositioning is deferred by 0.02 s instead of running in the same call as the
        // activation and font-size changes.
        Invoke(nameof(RepositionMenu), 0.02f);
    }

    void RepositionMenu() => _menuGrid.Reposition();

    public void StartNewGame()
    {
        if (_isLoading)
            return;

        if (titleMenuMode != 1)
            return;

        // Clicks are ignored while the menu widget's alpha is below 0.75.
        if (titleMenuSet.GetComponent<UIWidget>().alpha < 0.75f)
            return;
        CommonMethods.StartNewGame(startingWeekNoForTest);
    }

    public void PopupContinue()
    {
        if (_isLoading)
            return;

        if (titleMenuMode != 1)
            return;

        if (titleMenuSet.GetComponent<UIWidget>().alpha < 0.75f)
            return;

        // The key is the slot-info prefix followed by the slot number padded to two digits; slot
        // 3, for example, gives the prefix plus "03".
        string keyToday = $"{DIConstants.SaveKeyPrefix_slotInfo}{DIConstants.OnlyStageSaveSlotNumber:D2}";

        /* If there is no save, go to the title directly.
         */
        if (!ES3.KeyExists(keyToday, DIConstants.SaveFilePath))
            return;

        SaveSlotInfo saveSlotInfo = ES3.Load<SaveSlotInfo>(keyToday, DIConstants.SaveFilePath);

        string msgCommon = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), saveSlotInfo.curWeek);
        if (msgCommon == null) msgCommon = "";
        string msgCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL");
        string msgOk = Localization.Get("STRSYS_UI_COMMON_LOAD_BTN");
        // The title reads as the formatted week count, then " : ", then the localized title of
        // that week.
        string msgTitle = msgCommon + " : " + Localization.Get(saveSlotInfo.curWeekTitleKey);
        string msgDesc = Localization.Get("STRSYS_UI_CONFIRM_CONTINUE_DESC");

        OkCancelPopup.Show(msgTitle, msgDesc, msgOk, msgCancel, result =>
        {
            if (result == PopupResultType.Ok)
            {
                // If the main data fails to load, the popup closes and the title screen stays as
                // it is; otherwise the stage view is loaded with parameter 1.
                if (CommonMethods.LoadMainDataForContinueGame() == false)
                {
                    Debug.Log("Continue Stage Failed.");
                    return;
                }

                ViewLoader.Instance.LoadView(ViewType.StageView, 1);
                SoundManager.Instance.PlaySoundByName("sfx_file_load");
            }
        });
    }

    public void PopupSaveLoad()
    {
        if (_isLoading)
            return;

        if (titleMenuMode != 1)
            return;

        if (titleMenuSet.GetComponent<UIWidget>().alpha < 0.75f)
            return;

        ViewLoader.Instance.LoadView(ViewType.SaveLoadView);

        // Set after requesting the view, so later menu clicks return at the first guard.
        _isLoading = true;
    }

    public void ChangeLanguage()
    {
        // Delegates to the language control as if its right button was clicked.
        _langueCon.ClickBtnRight();
    }

    public void PopupCredit()
    {
        if (_isLoading)
            return;

        if (titleMenuMode != 1)
            return;

        ViewLoader.Instance.LoadView(ViewType.CreditView);
        _isLoading = true;
    }

    public void PopupSettings()
    {
        if (_isLoading)
            return;

        if (titleMenuMode != 1)
            return;

        // While settings are open, mode 2 blocks every action that needs mode 1; the close
        // callback shows the menu again and restores mode 1.
        SettingsPopup.Instance.Show(() =>
        {
            titleMenuSet.SetActive(true);
            titleMenuMode = 1;
        });

        titleMenuSet.SetActive(false);
        titleMenuMode = 2;
    }

    public void PopupExtras()
    {
        if (_isLoading)
            return;

        if (titleMenuMode != 1)
            return;

        ViewLoader.Instance.LoadView(ViewType.ExtrasView);
        _isLoading = true;
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        // With a popup of either kind open, or during the opening, Cancel does nothing here; it
        // reaches quit only from the active menu.
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0)
            return;

        if (_isAnimating)
            return;


        if (titleMenuMode == 1)
        {
            ClickQuitGame();
        }
    }

    private void OnAnyKey(InputAction.CallbackContext context)
    {
        ShowTitleMenu();
    }

    public void ClickQuitGame()
    {
        if (_isLoading)
            return;

        if (titleMenuMode != 1)
            return;

        CommonMethods.QuitGame();
    }

    public void ClickGoDiscord()
    {
        Application.OpenURL("https://chat.example/invite/studio");
    }

    public void ClickGoTwitter()
    {
        Application.OpenURL("https://social.example/studio");
    }

    public void ClickGoSteam()
    {
        Application.OpenURL("https://store.example/app/studio-game");
    }

    public void ClickGoStove()
    {
        Application.OpenURL("https://games.example/studio-game");
    }

    public void ClickGoXiaohongshu()
    {
        Application.OpenURL("https://notes.example/user/studio");
    }

    public void ClickGoQQ()
    {
        Application.OpenURL("https://groups.example/studio");
    }

    public void ClickGoBillibilli()
    {
        Application.OpenURL("https://video.example/space/studio");
    }
    public void GetTitleNumber()
    {
        // int.Parse throws a FormatException on empty or non-numeric text, and the field then
        // keeps its previous value.
        startingWeekNoForTest = (int.Parse(_inputfield.value));
    }

}
