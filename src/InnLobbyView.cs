/*
 * Drives the inn lobby screen shown between weeks, as a singleton view that moves among an attic
 * scene, a background-only scene, the lobby itself and several lobby submenus. OnLoad picks the
 * starting mode. OnEnter initializes week data through LobbyManager and fills the week, gold,
 * fame, doubt and income widgets. Every mode change goes through SwitchInnLobbyMode: it first asks
 * the open submenu to quit and aborts if that fails, then sets up backgrounds, attic, lobby UI and
 * moon clock, and hands the submenu a back callback. Most entry points ignore calls while a popup,
 * portrait dialogue or the system menu is open. The stage number decides which buttons and tabs
 * are available.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class InnLobbyView : ViewBase
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened lobby view.
    /// </summary>
    private static InnLobbyView _instance;
    public static InnLobbyView Instance { get { return _instance; } }
    public override ViewType ViewType { get { return ViewType.InnLobbyView; } }

    public GameObject weekPanel;
    public UISystemMenu systemMenu;
    public GameObject lobbyUI;
    public UIManageInn manageInn;
    public UIPurchaseKnowhow purchaseKnowhow;
    public UIManageImage manageImage;
    public UIExchangeToken exchangeToken;
    public UIMGoalInfoInLobby monthlyGoal;
    /// <summary>
    /// Shown and hidden together with lobbyUI by SetActiveLobbyUIs.
    /// </summary>
    public IntermissionStagePreparing intermissionPreparingPopup;

    /// <summary>
    /// False until the first OnLoad picks the initial mode. Every later OnLoad re-enters
    /// _currentMode instead.
    /// </summary>
    private bool _mStart;

    /// <summary>
    /// SwitchInnLobbyMode toggles and reloads the attic scene through this reference, while
    /// ShowSystemMenu and IsAnimating go through the static InnAtticManager.Instance.
    /// </summary>
    [SerializeField]
    private InnAtticManager _atticManager;
    /// <summary>
    /// Holds the last value passed to CheckOpenSaveLoadInLobby: true means save, false means load.
    /// </summary>
    public bool IsSaveLoadViewSave { get {return _isSaveLoadViewSave; } }

    // InnBackground 를 여관 연출 전용으로
    [SerializeField]
    private GameObject _innBackground;

    [SerializeField]
    private UILabel _text_weekInfo_themeTitle;
    [SerializeField]
    private UILabel _text_weekInfo_subTitle;
    [SerializeField]
    private UILabel _text_totalGold;
    [SerializeField]
    private UILabel _text_goalGold;

    [SerializeField]
    private UIButton _btn_preparations;
    [SerializeField]
    private UIButton _btn_ready;
    [SerializeField]
    private UIButton _btn_manageRooms;
    [SerializeField]
    private UIButton _btn_systemMenu;
    [SerializeField]
    private UIButton _btn_knowhow;
    [SerializeField]
    private UIButton _btn_imgCtrl;
    [SerializeField]
    private UIButton _btn_exToken;

    [SerializeField]
    private UIGrid _gridLobbyButton;

    [SerializeField]
    private IntermissionStageInfoCard _weekInfoCard;
    [SerializeField]
    private UIMonthIncomeSlider _incomeSlider;
    [SerializeField]
    private UIMoonClock _moonClock;
    /// <summary>
    /// Index 0 is the seaside camp and index 1 the mountain camp. _gaugeDoubts and _labelDoubts use
    /// the same layout.
    /// </summary>
    [SerializeField]
    private UIFameTierIcon[] _campFame;

    [SerializeField]
    private UISprite[] _gaugeDoubts;
    [SerializeField]
    private UILabel[] _labelDoubts;
    [SerializeField]
    private GameObject _objDoubt;

    [SerializeField]
    private UIMGoalStickerList _mGoalSticker;

    /// <summary>
    /// Alert icons on the manage-rooms and knowhow buttons. Each is shown when its manager reports
    /// something purchasable.
    /// </summary>
    [SerializeField]
    private UI2DSprite _img_purchasableTile;
    [SerializeField]
    private UI2DSprite _img_purchasableKh;
    /// <summary>
    /// Visible only while a reserved HPN UID other than 0 exists; see SetHpnCardFlag.
    /// </summary>
    [SerializeField]
    private UISprite _img_HpnFlag;

    [SerializeField]
    private UILobbyMenuHeader _lobbyCommonHeader;

    [SerializeField]
    private GameObject _lobbySpineAnimation;

    /// <summary>
    /// Replaces the inn background in LOBBY mode only for week "theme09_stage01".
    /// </summary>
    [SerializeField]
    private GameObject _lobbyAniseMansion;

    /// <summary>
    /// Cached in OnEnter and compared against fixed week codes to trigger per-week tutorials,
    /// events and hidden widgets.
    /// </summary>
    private string _weekCode;

    #region linked lobbyMenu



    bool _isSaveLoadViewSave = false;

    #region Switching Menu

    /// <summary>
    /// Changes only at the end of a switch that succeeded, so a refused switch leaves the old mode
    /// in place.
    /// </summary>
    InnLobbyMode _currentMode = InnLobbyMode.NONE;

    /// <summary>
    /// Rebuilt by UpdateButtons. The list order is the cycle order used by Tab navigation.
    /// </summary>
    private List<InnLobbyMode> _availableModeTab;
    public List<InnLobbyMode> AvailableModeTab { get { return _availableModeTab; } }

    /// <summary>
    /// A one-shot action that runs and is cleared the next time the mode switches to LOBBY. It is
    /// set by ShowManageInnMenu.
    /// </summary>
    System.Action _callbackBackToLobbyMode;

    #endregion 
    /// <summary>
    /// Registers the singleton and keeps the week panel hidden until OnLoad. It also initializes
    /// the portrait dialogue and fame popups before any lobby code uses them.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        weekPanel.gameObject.SetActive(false);

        DialoguePortraitPopup.Instance.Init();
        FameInfoPopup.Instance.InitPopup();
    }

    /// <summary>
    /// Shows the week panel and hides the lobby UI, then enters a mode. On the first load the stage
    /// decides the mode; on later loads the previous mode is restored.
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        InitInnLobbyView();

        SetActiveLobbyUIs(false);

        // On first load, stage 1 starts with only the background and every other stage starts in
        // the attic.
        if (!_mStart)
        {
            if (RecordDataManager.Instance.CurStageNum == 1)
                SwitchInnLobbyMode(InnLobbyMode.ONLY_BACKGROUND);
            else
                SwitchInnLobbyMode(InnLobbyMode.ATTIC);
            _mStart = true;
        }
        else
        {
            // Re-entering the same mode still runs the quit check for that mode's submenu before
            // setting up its screen again.
            SwitchInnLobbyMode(_currentMode);
        }

        // Hides the moon clock even if the chosen mode turned it on. InitLobbyViewUI, run from
        // OnEnter, shows it again.
        _moonClock.gameObject.SetActive(false);
    }

    public override void OnEnter()
    {
        // This flag decides between new-week and loaded-week initialization. OnQuit clears it, so
        // re-entering the lobby in the same week takes the load path.
        bool isNewInit = RecordDataManager.Instance.IsNewInitForLobby;
        bool isNewGame = RecordDataManager.Instance.RecordData.isNewGame;
        _weekCode = RecordDataManager.Instance.CurWeekCode;

        if (isNewInit)
            InitDataForNew(false);
        else
            InitDataForLoad();

        // The UI is filled after the data init because the widgets read values that init produces.
        // manageInn.Init follows.
        InitLobbyViewUI();
        manageInn.Init();

        // Re-renders the lobby text when the language changes. OnQuit removes this handler, and
        // the two calls must stay paired so the handler is never added twice.
        Localization.onLocalize += InitLobbyViewUI;
        SetKeyInputOnLobbyView(true);
    }

    /// <summary>
    /// Shows the week panel and initializes the settings, rulebook and collection popups each time
    /// the view loads.
    /// </summary>
    private void InitInnLobbyView()
    {
        weekPanel.gameObject.SetActive(true);

        SettingsPopup.Instance.Init();
        UIRulebook.Instance.Init();
        UICollectionPopup.Instance.Init();
    }

    /// <summary>
    /// Order matters: the week data comes first, then collection data, then entry events. In week
    /// "theme01_stage01" the lobby UIs are hidden again after those events.
    /// </summary>
    private void InitDataForNew(bool isNewGame)
    {
        LobbyManager.Instance.InitForNewWeek(isNewGame);  // new_#
        UICollectionPopup.Instance.InitCollectionData();  // isFirstPlay 일 때 new_#
        LobbyManager.Instance.PlayInnEventsOnEnterIntermission();
        if (_weekCode == "theme01_stage01")
            SetActiveLobbyUIs(false);
        SetHpnCardFlag();
    }

    /// <summary>
    /// The loaded-week counterpart of InitDataForNew. It runs no entry events.
    /// </summary>
    private void InitDataForLoad()
    {
        LobbyManager.Instance.InitForLoadWeek();
        UICollectionPopup.Instance.InitCollectionData();  // isFirstPlay 일 때 new_#
        SetHpnCardFlag();
    }

    /// <summary>
    /// A reserved UID of 0 means no HPN card is reserved, so the flag is hidden.
    /// </summary>
    private void SetHpnCardFlag()
    {
        if (LobbyManager.Instance.ReserveHpnManager.CurReservedHpnUID == 0)
            _img_HpnFlag.gameObject.SetActive(false);
        else
            _img_HpnFlag.gameObject.SetActive(true);
    }

    /// <summary>
    /// Refills every lobby widget from RecordDataManager and LobbyManager. Because it only
    /// overwrites values, it can run repeatedly: it is called on enter, on language change, on
    /// load, and when the knowhow menu closes.
    /// </summary>
    public void InitLobbyViewUI()
    {
        // 주 정보
        _text_weekInfo_themeTitle.text = RecordDataManager.Instance.CurThemeInfo.L10N_MonthName;
        _text_weekInfo_subTitle.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), RecordDataManager.Instance.CurWeekNum);
        // Joins the month name and the formatted week count into one title, as "month name, week
        // text". The subtitle label keeps just the week text.
        _text_weekInfo_themeTitle.text = _text_weekInfo_themeTitle.text + ", " + _text_weekInfo_subTitle.text;

        // 소지금
        _text_totalGold.text = LobbyManager.Instance.InnStatus.CurGold.ToString();

        // 버튼 UI
        UpdateButtons();

        // 버튼 - 여관 업그레이드 알림
        SetInfoIconsForUpgradeLogde();

        // 버튼 - 노하우 습득 가능 알림
        SetInfoIconsForUpgradeKnowhow();

        // 정보 카드
        _weekInfoCard.Init();

        // 월 시계
        _moonClock.SetMoonClock(RecordDataManager.Instance.CurWeekNum);
        _moonClock.gameObject.SetActive(true);

        // 소문들
        SetUI_FameInfos(CampType.SEASIDE);
        SetUI_FameInfos(CampType.MOUNTAIN);

        // The doubt panel stays hidden for the first two weeks. From the third week on, both
        // camps' doubt gauges are shown and filled.
        if (_weekCode == "theme01_stage01" || _weekCode == "theme01_stage02")
        {
            _objDoubt.SetActive(false);
        }
        else
        {
            _objDoubt.SetActive(true);
            SetUI_DoubtInfos(CampType.SEASIDE);
            SetUI_DoubtInfos(CampType.MOUNTAIN);
        }

        // 월간 목표 - 월간 월간 목표에 찍힌 스티커
        _mGoalSticker.InitMGoalStickerList();

        // 수입 슬라이더 UI
        var goldCurrent = RecordDataManager.Instance.RecordData.gold;
        var goldGoal = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
        var goldChallenge = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;

        _incomeSlider.SetSliderInfo(goldCurrent, goldGoal, goldChallenge);
        _text_goalGold.text = string.Format("/{0}", goldChallenge);
    }

    /// <summary>
    /// Reloads data and UI, then sets _currentMode to ATTIC without switching. The attic screen is
    /// therefore built by the next OnLoad, which re-enters _currentMode.
    /// </summary>
    public void InitForLoadGameInLobbyView()
    {
        InitDataForLoad();
        InitLobbyViewUI();

        _currentMode = InnLobbyMode.ATTIC;
    }

    /// <summary>
    /// Undoes what OnEnter subscribed and clears the new-init flag, so the next OnEnter takes the
    /// load path.
    /// </summary>
    public override void OnQuit()
    {
        Localization.onLocalize -= InitLobbyViewUI;
        SetKeyInputOnLobbyView(false);

        RecordDataManager.Instance.SetFlagAboutNewInitForLobby(false);
    }

    #region Input Action

    /// <summary>
    /// Adds or removes the Execute, Cancel, Menu and ViewDetail handlers on the "UI" action map.
    /// Calls must alternate, because two true calls in a row would make each handler fire twice.
    /// </summary>
    public void SetKeyInputOnLobbyView(bool isActive)
    {
        if (isActive)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed += OnExecute;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Menu").performed += OnMenu;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnDetail;
        }
        else
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed -= OnExecute;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Menu").performed -= OnMenu;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnDetail;
        }
    }

    #endregion

    #region Button

    /// <summary>
    /// Resets all buttons to shown and enabled, then restricts them by stage. Stages up to 4 hide
    /// knowhow, image and exchange, leaving tabs [MANAGE, MGOAL]. Stages 5 to 12 hide only
    /// exchange. Stage 33 disables manage-rooms and drops MANAGE from the tabs. All other stages
    /// get all five tabs.
    /// </summary>
    private void UpdateButtons()
    {
        // The reset comes first so that limits from an earlier, lower stage do not persist after
        // the stage changes.
        AllButtonEnable(true, true);
        _availableModeTab = null;
        _availableModeTab = new List<InnLobbyMode>();

        int stageNum = RecordDataManager.Instance.CurStageNum;
        if (stageNum <= 4)
        {
            SetEnableButton_Knowhow(false, false);
            SetEnableButton_ImgCtrl(false, false);
            SetEnableButton_ExchangeToken(false, false);

            _availableModeTab.Add(InnLobbyMode.MANAGE);
            _availableModeTab.Add(InnLobbyMode.MGOAL);
        }
        else if (stageNum <= 12)
        {
            SetEnableButton_ExchangeToken(false, false);

            _availableModeTab.Add(InnLobbyMode.MANAGE);
            _availableModeTab.Add(InnLobbyMode.KNOWHOW);
            _availableModeTab.Add(InnLobbyMode.MANANINGIMAGE);
            _availableModeTab.Add(InnLobbyMode.MGOAL);
        }
        else if (stageNum == 33)
        {
            SetEnableButton_ManageRoom(false, false);
            _availableModeTab.Add(InnLobbyMode.KNOWHOW);
            _availableModeTab.Add(InnLobbyMode.MANANINGIMAGE);
            _availableModeTab.Add(InnLobbyMode.EXCHANGE);
            _availableModeTab.Add(InnLobbyMode.MGOAL);
        }
        else
        {
            _availableModeTab.Add(InnLobbyMode.MANAGE);
            _availableModeTab.Add(InnLobbyMode.KNOWHOW);
            _availableModeTab.Add(InnLobbyMode.MANANINGIMAGE);
            _availableModeTab.Add(InnLobbyMode.EXCHANGE);
            _availableModeTab.Add(InnLobbyMode.MGOAL);
        }
    }

    private void AllButtonEnable(bool isShow, bool isEnable)
    {
        SetEnableButton_ManageRoom(isShow, isEnable);
        SetEnableButton_Knowhow(isShow, isEnable);
        SetEnableButton_ImgCtrl(isShow, isEnable);
        SetEnableButton_ExchangeToken(isShow, isEnable);
    }

    /// <summary>
    /// Only sets interactability, so this button stays visible and simply becomes disabled.
    /// </summary>
    private void SetEnableButton_ManageRoom(bool isShow, bool isEnable)
    {
        _btn_manageRooms.isEnabled = isEnable;
    }

    private void SetEnableButton_Knowhow(bool isShow, bool isEnable)
    {
        _btn_knowhow.isEnabled = isEnable;
        _btn_knowhow.gameObject.SetActive(isShow);
    }

    private void SetEnableButton_ImgCtrl(bool isShow, bool isEnable)
    {
        _btn_imgCtrl.isEnabled = isEnable;
        _btn_imgCtrl.gameObject.SetActive(isShow);
    }

    private void SetEnableButton_ExchangeToken(bool isShow, bool isEnable)
    {
        _btn_exToken.isEnabled = isEnable;
        _btn_exToken.gameObject.SetActive(isShow);
    }

    #endregion

    #region Button - Alert

    private void SetInfoIconsForUpgradeLogde()
    {
        bool hasAlert = InnTileManager.Instance.HasPurchasableTileInLobby;
        _img_purchasableTile.transform.gameObject.SetActive(hasAlert);
    }

    private void SetInfoIconsForUpgradeKnowhow()
    {
        bool hasAlert = KnowhowBonusManager.Instance.HasPurchasableKhBonusInLobby;
        _img_purchasableKh.transform.gameObject.SetActive(hasAlert);
    }

    #endregion

    /// <summary>
    /// Shows or hides the lobby UI and the preparing popup together. When shown, it also rebuilds
    /// buttons and the tab list.
    /// </summary>
    public void SetActiveLobbyUIs(bool isActive)
    {
        lobbyUI.SetActive(isActive);
        intermissionPreparingPopup.gameObject.SetActive(isActive);
        
        if (isActive)
            UpdateButtons();
    }

    /// <summary>
    /// Visibility and interactability are coupled, so a disabled preparations button is also
    /// hidden.
    /// </summary>
    public void SetEnablePreparationBtn(bool isEnable)
    {
        _btn_preparations.isEnabled = isEnable;
        _btn_preparations.gameObject.SetActive(isEnable);
    }

    public void SetEnableReadyBtn(bool isEnable)
    {
        _btn_ready.isEnabled = isEnable;
        _btn_ready.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// Hides the ready button for 0.4 seconds and then restores it. During that gap OnExecute finds
    /// it disabled and does not enter the game.
    /// </summary>
    private IEnumerator PlayDisableAndEnableReadyBtn()
    {
        SetEnableReadyBtn(false);
        yield return new WaitForSeconds(0.4f);
        SetEnableReadyBtn(true);
    }

    /// <summary>
    /// true - 저장 / false - 로드
    /// </summary>
    /// <param name="bOpenSaveLoad"></param>
    public void CheckOpenSaveLoadInLobby(bool bOpenSaveLoad)
    {
        _isSaveLoadViewSave = bOpenSaveLoad;
    }

    #endregion

    #region SystemMenu

    /// <summary>
    /// Acts only in LOBBY or ATTIC; in other modes nothing opens. In the attic, attic input is
    /// switched off while the menu is open and switched back on by the close callback.
    /// </summary>
    public void ShowSystemMenu()
    {
        if (_currentMode == InnLobbyMode.LOBBY)
        {
            systemMenu.Show(() => { });
        }
        else if (_currentMode == InnLobbyMode.ATTIC)
        {
            systemMenu.Show(() =>
            {
                InnAtticManager.Instance.SetAtticInputAction(true);
            });
            InnAtticManager.Instance.SetAtticInputAction(false);
        }
    }

    public void HideSystemMenu()
    {
        systemMenu.Hide();
    }

    #endregion

    #region MonthlyGoal

    public void ShowMGoalPopup()
    {
        // The same guard appears in every menu entry point: nothing happens while any popup is
        // open, a portrait dialogue is unfinished, or the system menu is open.
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd || systemMenu.IsOpened)
            return;

        SwitchInnLobbyMode(InnLobbyMode.MGOAL);
    }

    #endregion

    #region Switch Menu

    /// <summary>
    /// Maps each mode to its parent. LOBBY goes back to ATTIC and every submenu goes back to LOBBY.
    /// ATTIC, ONLY_BACKGROUND and NONE have no parent, so nothing happens.
    /// </summary>
    public void GoBack()
    {
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd || systemMenu.IsOpened)
            return;

        switch (_currentMode)
        {
            case InnLobbyMode.LOBBY:
                SwitchInnLobbyMode(InnLobbyMode.ATTIC);
                break;
            case InnLobbyMode.MANAGE:
                SwitchInnLobbyMode(InnLobbyMode.LOBBY);
                break;
            case InnLobbyMode.KNOWHOW:
            case InnLobbyMode.MANANINGIMAGE:
            case InnLobbyMode.EXCHANGE:
            case InnLobbyMode.MGOAL:
                SwitchInnLobbyMode(InnLobbyMode.LOBBY);
                break;
            case InnLobbyMode.ATTIC:
            case InnLobbyMode.ONLY_BACKGROUND:
            case InnLobbyMode.NONE:
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the manage submenu, then for four specific weeks tries a tutorial event. When that
    /// event applies, closing its dialogue moves UI hover to the selected board tile.
    /// </summary>
    public void ShowManageInnMenu()
    {
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd || systemMenu.IsOpened)
            return;

        SwitchInnLobbyMode(InnLobbyMode.MANAGE);

        System.Action showHighlightBtnPreparations = () =>
        {
            // The null-conditional sets the hovered object to null when no board tile is selected.
            UICamera.hoveredObject = manageInn.SelectedUIBoardTile?.gameObject;
        };

        switch (_weekCode)
        {
            case "theme01_stage02":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_03"))
                {
                    DialoguePortraitPopup.Instance.dialogueCloseAction += showHighlightBtnPreparations;
                }
                break;

            case "theme02_stage01":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w05_lobby_t3"))
                {
                    DialoguePortraitPopup.Instance.dialogueCloseAction += showHighlightBtnPreparations;
                }
                break;

            case "theme03_stage02":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w10_lobby_t1"))
                {
                    DialoguePortraitPopup.Instance.dialogueCloseAction += showHighlightBtnPreparations;
                }
                break;
            case "theme05_stage01":
                if (InnEventManager.Instance.ApplyInnEventsOnIntermission("w17_lobby_02"))
                {
                    DialoguePortraitPopup.Instance.dialogueCloseAction += showHighlightBtnPreparations;
                }
                break;
        }

        // Assigned after the switch because only a later switch to LOBBY consumes it. That return
        // then runs the "w02_lobby_04" event in week "theme01_stage02".
        _callbackBackToLobbyMode = ApplyInnEventWhenClosedLobbyMenu;
        // Passing false leaves any pointer untouched; only true places the tutorial pointer.
        ShowHighlightBtnManageRooms(false);
    }

    /// <summary>
    /// Places a tutorial pointer above the preparations button. Passing false does nothing.
    /// </summary>
    public void ShowHighlightBtnPreparations(bool isShow)
    {
        if (isShow == true)
            CommonTutorialEffect.Show(_btn_preparations.transform.position, TutorialPointerType.TOP);
    }

    public void ShowHighlightBtnManageRooms(bool isShow)
    {
        if (isShow == true)
            CommonTutorialEffect.Show(_btn_manageRooms.transform.position, TutorialPointerType.TOP);
    }

    public void ShowPurchaseKnowhowMenu()
    {
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd || systemMenu.IsOpened)
            return;

        SwitchInnLobbyMode(InnLobbyMode.KNOWHOW);
    }

    public void ShowManageImageMenu()
    {
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd || systemMenu.IsOpened)
            return;

        SwitchInnLobbyMode(InnLobbyMode.MANANINGIMAGE);
    }

    public void ShowExchangeTokenMenu()
    {
        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd || systemMenu.IsOpened)
            return;

        SwitchInnLobbyMode(InnLobbyMode.EXCHANGE);
    }

    /// <summary>
    /// The single path for every mode change. Only the if that matches the current mode runs,
    /// asking that submenu to quit. If QuitMenu returns false, the method returns early with
    /// nothing changed. Otherwise it sets up the target mode and records it last.
    /// </summary>
    private void SwitchInnLobbyMode(InnLobbyMode mode, System.Action backAction = null)
    {
        bool bQuitIsSafe = true;
        if (_currentMode == InnLobbyMode.MANAGE)
            bQuitIsSafe = manageInn.QuitMenu();
        if (_currentMode == InnLobbyMode.KNOWHOW)
            bQuitIsSafe = purchaseKnowhow.QuitMenu();
        if (_currentMode == InnLobbyMode.MANANINGIMAGE)
            bQuitIsSafe = manageImage.QuitMenu();
        if (_currentMode == InnLobbyMode.EXCHANGE)
            bQuitIsSafe = exchangeToken.QuitMenu();
        if (_currentMode == InnLobbyMode.MGOAL)
            bQuitIsSafe = monthlyGoal.QuitMenu();

        // A refusal keeps both the old screen and _currentMode, so the caller's request is simply
        // dropped.
        if (!bQuitIsSafe)
            return;

        switch (mode)
        {
            case InnLobbyMode.LOBBY:
                if (_weekCode == "theme09_stage01")
                {
                    _innBackground.gameObject.SetActive(false);
                    _lobbyAniseMansion.SetActive(true);
                }
                else
                {
                    _innBackground.gameObject.SetActive(true);
                    _lobbyAniseMansion.SetActive(false);
                }
                // LOBBY closes the system menu, shows the lobby UI with freshly rebuilt buttons,
                // hides the header and attic, refreshes both alert icons, then runs and clears the
                // one-shot callback.
                HideSystemMenu();
                SetActiveLobbyUIs(true);

                lobbyUI.gameObject.SetActive(true);

                _lobbyCommonHeader.Hide();
                _atticManager.gameObject.SetActive(false);

                CheckInnEventInLobby();

                _moonClock.gameObject.SetActive(true);

                SetInfoIconsForUpgradeLogde();
                SetInfoIconsForUpgradeKnowhow();

                _callbackBackToLobbyMode?.Invoke();
                _callbackBackToLobbyMode = null;

                // Unity cannot start a coroutine on an inactive GameObject, so the ready-button
                // delay is skipped while the view is inactive.
                if (this.gameObject.activeSelf)
                    StartCoroutine(PlayDisableAndEnableReadyBtn());

                break;
            // Each submenu mode hides the lobby UI, attic and moon clock, shows the inn
            // background, and binds Tab. The back action it passes unbinds Tab again.
            case InnLobbyMode.MANAGE:
                SetActiveLobbyUIs(false);
                _atticManager.gameObject.SetActive(false);
                _innBackground.gameObject.SetActive(true);

                _moonClock.gameObject.SetActive(false);
                lobbyUI.gameObject.SetActive(false);

                SetTabKey(true);

                // backAction defaults to null, and += on null yields just this lambda. A
                // caller-supplied action would run before it.
                backAction += () =>
                {
                    SetTabKey(false);
                    //매니지모드 빠져나갈때 버튼 초기화
                    SetInfoIconsForUpgradeLogde();
                };

                manageInn.StartManageInn(backAction);
                break;
            case InnLobbyMode.KNOWHOW:
                SetActiveLobbyUIs(false);
                _atticManager.gameObject.SetActive(false);
                _innBackground.gameObject.SetActive(true);

                _moonClock.gameObject.SetActive(false);
                lobbyUI.gameObject.SetActive(false);

                SetTabKey(true);

                // After closing knowhow, the whole lobby UI is refilled and the knowhow alert is
                // re-checked.
                backAction += () =>
                {
                    SetTabKey(false);
                    InitLobbyViewUI();
                    SetInfoIconsForUpgradeKnowhow();
                };

                purchaseKnowhow.ShowMenu(backAction);
                break;
            case InnLobbyMode.MANANINGIMAGE:
                SetActiveLobbyUIs(false);
                _atticManager.gameObject.SetActive(false);
                _innBackground.gameObject.SetActive(true);

                _moonClock.gameObject.SetActive(false);
                lobbyUI.gameObject.SetActive(false);

                SetTabKey(true);

                // Closing the image menu re-checks the HPN reservation flag, since a reservation
                // may now exist or be gone.
                backAction += () =>
                {
                    SetTabKey(false);
                    SetHpnCardFlag();
                };

                manageImage.ShowMenu(backAction);
                break;
            case InnLobbyMode.EXCHANGE:
                SetActiveLobbyUIs(false);
                _atticManager.gameObject.SetActive(false);
                _innBackground.gameObject.SetActive(true);

                _moonClock.gameObject.SetActive(false);
                lobbyUI.gameObject.SetActive(false);

                SetTabKey(true);

                backAction += () =>
                {
                    SetTabKey(false);
                };

                exchangeToken.ShowMenu(backAction);
                break;
            case InnLobbyMode.MGOAL:
                SetActiveLobbyUIs(false);
                _atticManager.gameObject.SetActive(false);
                _innBackground.gameObject.SetActive(true);

                _moonClock.gameObject.SetActive(false);
                lobbyUI.gameObject.SetActive(false);

                SetTabKey(true);

                backAction += () =>
                {
                    SetTabKey(false);
                };

                monthlyGoal.ShowMenu(backAction);
                break;
            // Shows the Spine animation in place of the inn background, with no lobby UI, attic or
            // moon clock.
            case InnLobbyMode.ONLY_BACKGROUND:
                HideSystemMenu();

                _atticManager.gameObject.SetActive(false);
                SetActiveLobbyUIs(false);

                _innBackground.gameObject.SetActive(false);
                _lobbySpineAnimation.SetActive(true);

                _moonClock.gameObject.SetActive(false);
                break;
            // ATTIC, NONE and any unlisted mode all build the attic: activate it, reload its
            // scene, hide both inn backgrounds, and show the moon clock.
            case InnLobbyMode.ATTIC:
            case InnLobbyMode.NONE:
            default:
                HideSystemMenu();

                _atticManager.gameObject.SetActive(true);
                _atticManager.LoadScene();
                SetActiveLobbyUIs(false);

                _innBackground.gameObject.SetActive(false);
                _lobbyAniseMansion.SetActive(false);

                _moonClock.gameObject.SetActive(true);
                break;
        }

        _currentMode = mode;
    }
    #endregion

    /// <summary>
    /// Does nothing while an attic dialogue is active; otherwise it goes to LOBBY.
    /// </summary>
    public void ClickToPreparations()
    {
        if (AtticDialogueManager.isActive)
            return;
        SwitchInnLobbyMode(InnLobbyMode.LOBBY);
    }

    /// <summary>
    /// True while the attic character is moving in ATTIC, or while the manage menu animates in
    /// MANAGE. Input handlers check it first.
    /// </summary>
    public bool IsAnimating
    {
        get
        {
            if (_currentMode == InnLobbyMode.ATTIC && InnAtticManager.Instance.IsSaraMoving)
                return true;
            if (_currentMode == InnLobbyMode.MANAGE && manageInn.IsAnimating)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Steps to the previous tab and wraps from the first to the last. With tabs [MANAGE, MGOAL]
    /// and current MANAGE at index 0, the next mode is MGOAL.
    /// </summary>
    public void ClickToTabLeft()
    {
        InnLobbyMode nextMode = _currentMode;
        
        int index = _availableModeTab.FindIndex((x) => { return x == _currentMode; });
        nextMode = _availableModeTab[index == 0 ? _availableModeTab.Count - 1 : index - 1];

        SwitchInnLobbyMode(nextMode);
    }

    /// <summary>
    /// Steps to the next tab and wraps at the end. With five tabs and current MGOAL at index 4, the
    /// next mode is MANAGE at index 0.
    /// </summary>
    public void ClickToTabRight()
    {
        InnLobbyMode nextMode = _currentMode;

        int index = _availableModeTab.FindIndex((x) => { return x == _currentMode; });
        nextMode = _availableModeTab[index == _availableModeTab.Count - 1 ? 0 : index + 1];
        
        SwitchInnLobbyMode(nextMode);
    }

    /// <summary>
    /// Tab is bound only while a submenu is open: it is added on entry and removed by that
    /// submenu's back action.
    /// </summary>
    private void SetTabKey(bool beActive)
    {
        if (beActive)
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed += OnTab;
        else
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed -= OnTab;
    }

    #region KeyBoard Event

    /// <summary>
    /// Execute enters the game from LOBBY when the ready button is enabled, or goes from ATTIC to
    /// LOBBY. In submenus it does nothing.
    /// </summary>
    private void OnExecute(InputAction.CallbackContext context)
    {
        if (IsAnimating)
            return;

        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd)
            return;

        switch (_currentMode)
        {
            case InnLobbyMode.LOBBY:
                if (_btn_ready.isEnabled)
                    intermissionPreparingPopup.EnterGame();
                break;
            case InnLobbyMode.ATTIC:
                ClickToPreparations();
                break;

            case InnLobbyMode.MANAGE:
            case InnLobbyMode.KNOWHOW:
            case InnLobbyMode.MANANINGIMAGE:
            case InnLobbyMode.EXCHANGE:
            case InnLobbyMode.MGOAL:
            default:
                break;
        }
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        if (IsAnimating)
            return;

        // This guard differs from the others: open function popups do not block, but an attic
        // dialogue does, and so does an open rulebook or settings popup.
        if (PopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd || AtticDialogueManager.isActive)
            return;

        if (UIRulebook.Instance.IsOpened || SettingsPopup.Instance.IsOpened)
            return;

        switch (_currentMode)
        {
            case InnLobbyMode.ATTIC:
            case InnLobbyMode.LOBBY:
                if (!systemMenu.IsOpened && FunctionPopupBase.Popups.Count == 0)
                {
                    // Only the keyboard Escape key opens the system menu. Other Cancel bindings
                    // only close it.
                    if ((context.control.device is Keyboard) && context.control.name == "escape")
                        ShowSystemMenu();
                }
                else
                {
                    // This branch also runs when a function popup is open, calling HideSystemMenu
                    // even though the menu may be closed.
                    HideSystemMenu();
                }
                break;
            case InnLobbyMode.MANAGE:
                GoBack();
                break;
            case InnLobbyMode.KNOWHOW:
            case InnLobbyMode.MANANINGIMAGE:
            case InnLobbyMode.EXCHANGE:
            case InnLobbyMode.MGOAL:
                GoBack();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Toggles the system menu, and only in LOBBY mode.
    /// </summary>
    private void OnMenu(InputAction.CallbackContext context)
    {
        if (_currentMode != InnLobbyMode.LOBBY)
            return;
                
        if (IsAnimating)
            return;

        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd)
            return;

        if (!systemMenu.IsOpened && FunctionPopupBase.Popups.Count == 0)
        {
            ShowSystemMenu();
        }
        else
        {
            HideSystemMenu();
        }
    }

    private void OnTab(InputAction.CallbackContext context)
    {
        if (IsAnimating)
            return;

        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd)
            return;

        // With one tab there is nowhere to cycle, so the press is ignored.
        if (_availableModeTab.Count == 1)
            return;

        // Values inside ±0.25 act as a dead zone. For example, 0.8 moves right, -0.8 moves left,
        // and 0.1 does nothing.
        if (context.ReadValue<float>() > 0.25f)
            ClickToTabRight();
        else if (context.ReadValue<float>() < -0.25f)
            ClickToTabLeft();
    }

    /// <summary>
    /// Opens the fame info popup, but only from LOBBY or MANAGE.
    /// </summary>
    private void OnDetail(InputAction.CallbackContext context)
    {
        if (IsAnimating)
            return;

        if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0 || !DialoguePortraitPopup.Instance.isEnd)
            return;

        if (_currentMode == InnLobbyMode.LOBBY || _currentMode == InnLobbyMode.MANAGE)
            FameInfoPopup.Instance.ShowFameInfo(false);
    }

    #endregion

    #region InnEvent

    /// <summary>
    /// Returns whether InnEventManager found an event for entering the lobby from the attic.
    /// </summary>
    public bool CheckInnEventInLobby()
    {
        return InnEventManager.Instance.CheckEvent_EnterLobbyFromAttic();
    }

    /// <summary>
    /// Runs as the one-shot lobby-return callback; only week "theme01_stage02" has an event to
    /// apply.
    /// </summary>
    public void ApplyInnEventWhenClosedLobbyMenu()
    {
        if (_weekCode == "theme01_stage02")
            InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_04");
    }
    #endregion

    #region UI_FameInfos
    /// <summary>
    /// SEASIDE uses slot 0, and any other camp uses slot 1 with the mountain camp's fame tier.
    /// </summary>
    public void SetUI_FameInfos(CampType camp)
    {
        int arrayNum = camp == CampType.SEASIDE ? 0 : 1;

        FameTier curTier = camp == CampType.SEASIDE ? LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier : LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier;

        _campFame[arrayNum].SetFameTier(curTier);
    }
    /// <summary>
    /// The gauge fill is current doubt divided by its maximum, and the label shows both numbers.
    /// For example, 3 of 10 fills 0.3 and shows "3/10". Any camp other than SEASIDE uses the
    /// mountain values at index 1.
    /// </summary>
    public void SetUI_DoubtInfos(CampType camp)
    {
        if (camp == CampType.SEASIDE)
        {
            _gaugeDoubts[0].fillAmount = (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubt / (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurMaxDoubt;
            _labelDoubts[0].text = LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubt + "/" + LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurMaxDoubt;
        }
        else
        {
            _gaugeDoubts[1].fillAmount = (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubt / (float)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurMaxDoubt;
            _labelDoubts[1].text = LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubt + "/" + LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurMaxDoubt;
        }
    }
    #endregion
}
