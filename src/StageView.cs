/*
 * Runs the stage screen: it turns a loader key into a new or continued story or free-mode stage,
 * sets up the HUD and popups, plays the stage-start effect and then starts the game through
 * PhaseManager. The _isFreeMode flag chosen in OnLoad decides, for every later lookup, whether
 * StageManager or FM_StageManager supplies the week, turn and tile data. _isOnStartEffect is set
 * true whenever an intro or quick-load effect begins and is cleared in that effect's finishing
 * callback. OnLoad subscribes to PhaseManager phase changes, Awake registers input and
 * localization handlers, and OnQuit removes all three, so each load must be paired with an OnQuit.
 */
using System;
using TMPro;
using UnityEngine;

public class StageView : StageViewBase
{
    /// <summary>
    /// Assigned in Awake and not cleared anywhere in this class, so Instance keeps returning the
    /// last StageView that ran Awake.
    /// </summary>
    private static StageView _instance;
    /// <summary>
    /// Chosen once per OnLoad by the loader key; ReplayStage, QuickLoadStage and the accessors at
    /// the end of the class all branch on it.
    /// </summary>
    private bool _isFreeMode;
    public static StageView Instance
    {
        get
        {
            // Only logs; callers still receive null and must not assume a view exists.
            if (_instance == null)
                Debug.Log("StageView Instance Error");
            
            return _instance;
        }
    }
    
    public override ViewType ViewType { get => ViewType.StageView; }
    
    private void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awakened view wins.
        _instance = this;
        
        // test code - dev btns
        bool isActive = false;
        // isActive is false, so all three developer buttons start hidden even though their public
        // click handlers below stay wired.
        _devClearButton.gameObject.SetActive(isActive);
        _devSpawnButton.gameObject.SetActive(isActive);
        _devResetAchieveButton.gameObject.SetActive(isActive);
        
        // Input handlers are registered here and removed in OnQuit.
        InputManagerAtStage.AddAllInputEvents(this);
        // Refreshes the week label when the language changes; the matching removal is in OnQuit.
        Localization.onLocalize += UpdateWeekInfoLabels; // 임시 조치 ver 0.5.0.2
    }
    public bool IsFreeMode { get => _isFreeMode; }

    public override void OnLoad(int paramKeyInt)
    {
        // Labels are blanked until UpdateUIOnChangePhase fills them on the first SetupTurn phase,
        // and _isOnStartEffect stays true until the start effect's callback clears it.
        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _labelWeekCount.text = "";
        _isOnStartEffect = true;

        executeActionButton.InitBtnAction(() => ExecutePhaseAction());
        // Removed again in OnQuit; loading twice without quitting would run UpdateUIOnChangePhase
        // twice per phase change.
        PhaseManager.Instance.OnPhaseChanged += UpdateUIOnChangePhase;
        // -1 means no saved stage index to quick-load; only the continue cases overwrite it.
        int starStageIdxToLoadJson = -1;
        // An int that KeyForViewLoader does not define is replaced by -1 before the switch, so it
        // is not cast straight into an unlisted enum value.
        KeyForViewLoader key = (KeyForViewLoader)(Enum.IsDefined(typeof(KeyForViewLoader), paramKeyInt) ? paramKeyInt : -1);
        switch (key)
        {
            // STAGE_CONTINUE_SHORTCUT has the same value as STAGE_CONTINUE, so it takes this case and
            // sets starStageIdxToLoadJson for the quick load further down.
            case KeyForViewLoader.STAGE_CONTINUE: // STAGE_CONTINUE_SHORTCUT needs this case also.
                _isFreeMode = false;
                // The returned index is kept for the quick-load step after InitHud.
                starStageIdxToLoadJson = StageManager.Instance.InitForContinueingStage();
                break;
            case KeyForViewLoader.STAGE_CONTINUE_FM:
                _isFreeMode = true;
                starStageIdxToLoadJson = FM_StageManager.Instance.InitForContinueStageFM();
                // -1 means there is no free mode data to continue, so the title view is loaded
                // and the rest of OnLoad is skipped.
                if (starStageIdxToLoadJson == -1) // Null Data 인 경우 - 타이틀로 보냄.
                {
                    ViewLoader.Instance.LoadView(ViewType.TitleView);
                    return;
                }
            break;
            case KeyForViewLoader.STAGE_NEW_FM_EASY:
            case KeyForViewLoader.STAGE_NEW_FM_NORMAL:
            case KeyForViewLoader.STAGE_NEW_FM_HARD:
                _isFreeMode = true;
                // Maps the three difficulty keys to 0, 1 and 2 for FM_StageManager.
                int fmStageNum = key switch
                {
                    KeyForViewLoader.STAGE_NEW_FM_HARD => 2,
                    KeyForViewLoader.STAGE_NEW_FM_NORMAL => 1,
                    KeyForViewLoader.STAGE_NEW_FM_EASY => 0,
                    _ => 0
                };
                FM_StageManager.Instance.InitForNewStageFM(fmStageNum, 101101);
                break;
            default:
                _isFreeMode = false;
                // Any key not listed above, including undefined ones, starts a new story stage.
                StageManager.Instance.InitForNewStage();
                break;
        }

        // Runs after the manager init above because it reads gold, token and week data from the
        // managers.
        InitHud(false);

        // Quick Load
        if (paramKeyInt == (int)KeyForViewLoader.STAGE_CONTINUE_SHORTCUT && starStageIdxToLoadJson != -1)
        {
            StageManager.Instance.InitWhenQuickLoad(starStageIdxToLoadJson);
            UIQuestCardList.HideList();
        }
        else if (paramKeyInt == (int)KeyForViewLoader.STAGE_CONTINUE_SHORTCUT_FM && starStageIdxToLoadJson != -1)
        {
            FM_StageManager.Instance.InitWhenQuickLoad(starStageIdxToLoadJson);
            UIQuestCardList.HideList();
        }

        // The game starts only after the start effect ends and, when the main camera has a
        // CameraControl, after its enter animation too; without one it starts right away.
        PlayStartStageEffect(() =>
        {
            
            var cameraControl = Camera.main.GetComponent<CameraControl>();
            if (cameraControl != null)
            {
                cameraControl.AnimateOnEnter
                (
                    () =>
                    {
                        PhaseManager.Instance.StartGame(_isFreeMode);
                        _isOnStartEffect = false;
                    }
                );
            }
            else
            {
                PhaseManager.Instance.StartGame(_isFreeMode);
                _isOnStartEffect = false;
            }
        });
    }

    /// <summary>
    /// Left empty; all setup happens in OnLoad.
    /// </summary>
    public override void OnEnter()
    {
    }

    /// <summary>
    /// Resets the turn labels and locks the execute button. In free mode it returns at that point,
    /// and only a story stage is re-initialized and restarted.
    /// </summary>
    public void ReplayStage()
    {
        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _isOnStartEffect = true;
        executeActionButton.SetState(UIExecuteBtnState.OTHERS);

        if (_isFreeMode)
            return;

        StageManager.Instance.InitForNewStage();
        
        PlayStartStageEffect(() =>
        {
            // The replay flag skips rebuilding popups and only refreshes counters, menus and event
            // info.
            InitHud(true);
            PhaseManager.Instance.StartGame(_isFreeMode);
            _isOnStartEffect = false;
        });
    }

    /// <summary>
    /// Rewinds a story stage to dayCount. With DayCount 5, dayCount 3 gives 5 &gt;= 4, so toPast is
    /// true; with dayCount 5 it gives 5 &gt;= 6, which is false.
    /// </summary>
    public void QuickLoadStage(int dayCount)
    {
        if (_isFreeMode)
        {
            Debug.Log("QuickLoad is not available on Free Mode");
            return;
        }

        bool toPast = StageManager.Instance.DayCount >= dayCount + 1;
        // Passed to the quick-load effect as its start callback. It closes only the first open
        // popup in the order menu, game over, result, then clears battle and spawn displays before
        // reloading the saved day.
        Action actionStart = () =>
        {
            if (StageMenuPopup.Instance.IsOpened)
                StageMenuPopup.Instance.Close();
            else if (GameOverPopup.Instance.IsOpened)
                GameOverPopup.Instance.Close();
            else if (GameResultPopup.Instance.IsOpened)
                GameResultPopup.Instance.Close();

            if (PhaseManager.Instance.CurrentType == PhaseType.Battle)
                BattleWindow.Instance.Hide(true);

            StageRoomInfo.HideObjBattle();
            NextSpawnInfo.HideNextSpawnInfos();
            
            StageManager.Instance.InitWhenQuickLoad(dayCount, false);
            ArrivalIndicatorManager.Instance.HideAllIndicator();
            StageManager.Instance.SetSpinesForEvent(false);
        };
        
        // Uses QuickLoadGame rather than StartGame, so the phase manager resumes from the reloaded
        // state.
        Action actionFinish = () =>
        {
            InitHud(true);
            PhaseManager.Instance.QuickLoadGame(_isFreeMode);
            _isOnStartEffect = false;
        };

        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _isOnStartEffect = true;
        executeActionButton.SetState(UIExecuteBtnState.OTHERS);
        // If the effect prefab cannot be spawned, both actions run at once in start-then-finish
        // order.
        PlayQuickLoadStageEffect(toPast, actionStart, actionFinish);
    }

    /// <summary>
    /// The += puts the HUD refresh after the caller's delegate in invocation order; a null argument
    /// leaves only the refresh.
    /// </summary>
    public void RestartStage_FM(Action callbackFinishLoading)
    {
        callbackFinishLoading += () =>
        {
            InitHud(true);
            uiTimelineTable.InitTimelineWhenNextWeek_FM();
            _isOnStartEffect = false;
        };

        maxTurnNumberText.text = "";
        turnNumberText.text = "";
        _isOnStartEffect = true;

        // These popups are rebuilt here directly because the callback's InitHud(true) skips them.
        StageMenuPopup.Instance.InitTodayLogTabDirectly();
        EnterInnInfoPopup.Instance.InstantiateTileList();
        UsingFacilPopup.Instance.InstantiateTileList();
        InnCheckoutPopup.Instance.InitPopup();
        
        // The quest list is hidden and cleared right after the effect starts, not after it
        // finishes.
        PlayStartStageEffect(callbackFinishLoading);
        
        UIQuestCardList.HideList();
        UIQuestCardList.ClearUIQuestCards();
    }

    /// <summary>
    /// With isReplay false it builds every popup once per load. Both modes then refresh gold,
    /// tokens, skills, menu buttons, week label and event counters.
    /// </summary>
    private void InitHud(bool isReplay)
    {
        if (!isReplay)
        {
            InnCheckoutPopup.Instance.InitPopup();
            EnterInnInfoPopup.Instance.InstantiateTileList();
            UsingFacilPopup.Instance.InstantiateTileList();
            HappeningNoticePopup.Instance.InitPopup();
            QuestInfoPopup.Instance.InitPopup();
            FameInfoPopup.Instance.InitPopup();
            HappeningDecisionPopup.Instance.InitPopup();
            SimpleEventPopup.Instance.InitPopup();

            // Story stage 1 skips this popup, the same case in which InitStageMenuBtns hides
            // _stageBtns[0].
            if (_isFreeMode || RecordDataManager.Instance.CurStageNum != 1)
                MGoalInfoPopup.Instance.InitPopup();

            StageMenuPopup.Instance.Init(_isFreeMode); // 이벤트 추가 전에 초기화
            
            DialoguePortraitPopup.Instance.Init();
            
            uiTimelineTable.Init();
            BattleWindow.Instance.BattleWindowOnLoad();
            CharacterInfoToolTip.Instance.Init();
            UIRulebook.Instance.Init();
            GameOverPopup.Instance.Init();
            // Passing true includes inactive children, so hidden cards are initialized too.
            foreach (var drawCard in skillCardListForMoveAndBattle.GetComponentsInChildren<UIDrawSkillCard>(true)) drawCard.InitCard();
            if (_isFreeMode)
            {
                GameResultPopup_FM.Instance.Init();
                WispiesHelpPopup.Instance.Init();
            }
            else
                GameResultPopup.Instance.Init();

            _gamepadDesc.SetDescListGroup();

            // Rewinds panel tweens so StartUIPanelTween can later play them from the start.
            foreach (var panel in _uiPanels)
            {
                var twn = panel.GetComponent<UITweener>();
                if (twn != null)
                    twn.ResetToBeginning();
            }
        }

        goldInfo.Set(InnManagerOnStage.Instance.ThisWeekIncome);
        
        // The token display is only shown in free mode; story stages hide it.
        if (_isFreeMode)
            fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken);
        else
            fmTokenInfo.gameObject.SetActive(false);
        
        // 턴 이동 - 스킬과 다음 턴 몬스터를 직접 표시
        skillCardListForMoveAndBattle.ResizeSkillsByPhase(PhaseType.None);

        InitStageMenuBtns();
        UpdateWeekInfoLabels();

        _simpleEventInfo.Init(_isFreeMode);
        _bkMktEventInfo.Init(_isFreeMode);
        _battleCountEventInfo.Init(_isFreeMode);

        // Story mode sizes the side panel from its counters, while free mode uses a fixed 300.
        if (!_isFreeMode)
            RepositionEventCounterUI();
        else
        {
            _imgRightSidePanelBg.height = 300;
        }
    }

    private void UpdateWeekInfoLabels()
    {
        // The localized format gets the week number as its argument: CurWeek in free mode, the
        // stage number in story mode.
        if (_isFreeMode)
            _labelWeekCount.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), FM_StageManager.Instance.CurWeek);
        else
            _labelWeekCount.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), StageManager.Instance.CurWeekInitData.stageNumber);
    }
    
    public void RepositionEventCounterUI()
    {
        _gridEventCounters.Reposition();
        // Each counter adds 88 to a base of 36; three counters give 88 × 3 + 36 = 300, the same
        // height free mode sets.
        _imgRightSidePanelBg.height = 88 * _gridEventCounters.GetChildList().Count + 36;
    }

    public void StartUIPanelTween()
    {
        foreach (var panel in _uiPanels)
        {
            var twn = panel.GetComponent<UITweener>();
            if (twn != null)
            {
                // Resetting first makes a replay start from the beginning instead of the tween's
                // current point.
                twn.ResetToBeginning();
                twn.PlayForward();
            }
        }
    }

    public override void PlayStartStageEffect(Action callback)
    {
        var obj = UILoader.SpawnByPath("Prefabs/Effects/StageStartEffect");
        // If the prefab cannot be spawned, the callback still runs at once, so the game start in
        // OnLoad or ReplayStage is not lost.
        if (obj == null)
        {
            callback?.Invoke();
            return;
        }
        obj.transform.position = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        int stageInt;
        string titleStr, commentStr;
        CommenterType commenter;

        if (_isFreeMode)
        {
            stageInt = FM_StageManager.Instance.CurWeek;
            titleStr = FM_StageManager.Instance.WeekInfo_L10NTitle;
            // The ?? passes an empty key instead of null. The free-mode title is used as returned,
            // while the story title below goes through Localization.Get.
            commentStr = Localization.Get(FM_StageManager.Instance.WeekInfo_Comment ?? "");
            commenter = CommenterType.FREEMODE;
        }
        else
        {
            stageInt = StageManager.Instance.CurWeekInitData.stageNumber;
            titleStr = Localization.Get(StageManager.Instance.CurWeekInitData.strTitle);
            commentStr = Localization.Get(StageManager.Instance.CurWeekInitData.strComment);
            commenter = StageManager.Instance.CurWeekInitData.commenter;
        }
        obj.GetComponent<StageStartEffect>().Play(stageInt, titleStr, (int)commenter, commentStr, callback);
    }

    void PlayQuickLoadStageEffect(bool toPast, Action callbackStart, Action callbackFinish)
    {
        var obj = UILoader.SpawnByPath("Prefabs/Effects/StageQuickLoad");
        // A failed spawn runs both callbacks directly, so the quick load still happens without
        // animation.
        if (obj == null)
        {
            callbackStart?.Invoke();
            callbackFinish?.Invoke();
            return;
        }

        // QuickLoadStage returns earlier in free mode, so this check is not reached from that
        // path.
        if (_isFreeMode)
        {
            Debug.Log("QuickLoad is not available in Free Mode");
            return;
        }

        obj.transform.position = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        int stageInt = StageManager.Instance.CurWeekInitData.stageNumber;
        string titleStr = Localization.Get(StageManager.Instance.CurWeekInitData.strTitle);
        CommenterType commenter = StageManager.Instance.CurWeekInitData.commenter;
        
        // The quick-load message is formatted with the story turn count.
        string commentStr = string.Format(Localization.Get(
            "STRSYS_UI_STAGE_VIEW_COMMENTINQUICKLOAD"), StageManager.Instance.TurnCount);
        obj.GetComponent<StageQuickLoad>().Play(toPast, commentStr, callbackStart, callbackFinish);
    }

    /// <summary>
    /// Undoes the phase, input and localization subscriptions from OnLoad and Awake, and hides an
    /// open battle window.
    /// </summary>
    public override void OnQuit()
    {
        PhaseManager.Instance.OnPhaseChanged -= UpdateUIOnChangePhase;
        if (BattleWindow.Instance.IsOpen)
            BattleWindow.Instance.gameObject.SetActive(false);
        
        InputManagerAtStage.RemoveAllInputEvents();
        Localization.onLocalize -= UpdateWeekInfoLabels; // 임시 조치 ver 0.5.0.2
    }

    public override void QuitGame()
    {
        ViewLoader.Instance.LoadPrevView();
    }

    public override void MoveToNextPhase()
    {
        PhaseManager.Instance.ChangeToNextPhase();
    }

    /// <summary>
    /// Guards run in order: a disabled button shows a toast, a story tutorial blocked by inn events
    /// returns silently, and happenings about to expire show a toast and are reported. Only after
    /// all of them pass is the UI locked and the phase action run.
    /// </summary>
    public override void ExecutePhaseAction()
    {
        if (!executeActionButton.IsEnabled)
        {
            CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_PHASE_CANNOT_EXECUTE"));
            return;
        }
        
        if (!_isFreeMode && StageManager.Instance.NeedsTutorial && IsUnavailableByInnEventsWithTutorialOnMovePhase)
        {
            return;
        }

        if (HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire)
        {
            CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_STAGE_ERROR_NOTCOPEDHPNS"));
            HappeningCaseManager.Instance.InformMustCopedHpns();
            return;
        }

        switch (PhaseManager.Instance.CurrentType)
        {
            case PhaseType.Move:
                // Quest and goal checks must run before IsUnavailableByQuestFailedByBattle reads
                // their result; skipping them would let a failed pre-battle quest through.
                QuestManager.Instance.Check_BeforeBattle();
                // Free mode and story each keep their progress in a ThemeInfo of their own manager,
                // and it is used the same way.
                var curInfo = IsFreeMode ? (ThemeInfo)FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
                curInfo.CheckGoal_BeforeBattle();
                
                if (IsUnavailableByQuestFailedByBattle)
                {
                    var failedQuests = QuestManager.Instance.GetFailedEssentialQuestAboutPreBattle;
                    Debug.Log($"#게임오버 팝업: 퀘스트 실패 게임 오버 - 전투 진입 전 체크");
                    GameOverPopup.Instance.ShowWhenQuestsFailOnResultPhase(failedQuests);
                    return;
                }
                break;

            case PhaseType.Battle:
                if (IsUnavailableByInnEventsOnBattlePhase)
                {
                    return;
                }
                break;
        }
        
        // Locks the button, hides skill cards and disables menu buttons; UpdateUIOnChangePhase
        // enables them again on the next Move phase.
        executeActionButton.SetState(UIExecuteBtnState.OTHERS);
        _gamepadDesc.SetDescListGroup();

        skillCardListForMoveAndBattle.ResizeSkillsByPhase(PhaseType.None);
        
        SetActiveStageMenuBtns(false);
        PhaseManager.Instance.CurrentPhase.ExecuteAction();
        SoundManager.Instance.PlaySoundByName("sfx_executebtn_press");
    }

    /// <summary>
    /// Bottom buttons stay off while the menu is open and come back through the close callback.
    /// </summary>
    public override void OpenMenuPopup(StageMenuTab stageMenuType)
    {
        OffBrowsingMode();
        skillCardListForMoveAndBattle.HideSaraSkillOption();
        StageMenuPopup.Instance.ShowStageMenu(stageMenuType, () =>
        {
            SetBottomUIButtonsActive(true);
            _gamepadDesc.SetDescListGroup(0);
        });
        
        SetBottomUIButtonsActive(false);
    }

    /// <summary>
    /// Every phase change first locks the execute button. Only SetupTurn, which refreshes the
    /// counters, and Move, which unlocks the controls, change anything further.
    /// </summary>
    private void UpdateUIOnChangePhase(PhaseType type)
    {
        executeActionButton.SetState(UIExecuteBtnState.OTHERS);

        if (type == PhaseType.SetupTurn)
        {
            turnNumberText.text = CurTurnCount.ToString();
            dayNumberText.text = CurDayCount.ToString();
            // D2 pads to two digits: a length of 7 shows "/07" and 12 shows "/12".
            maxTurnNumberText.text = $"/{TurnLenOnWeek:D2}";
            
            weatherIconImg.spriteName = WeatherManager.Instance.WeatherIconNameOnThisTurn;
            NextSpawnInfo.HideNextSpawnInfos();
            WeatherManager.Instance.PlayWeatherEffectOnThisTurn();
        }
        else if (type == PhaseType.Move)
        {
            executeActionButton.SetState(UIExecuteBtnState.MOVE_NORMAL);
            skillCardListForMoveAndBattle.ResizeSkillsByPhase(type);
            
            SetActiveStageMenuBtns(true);
            UIQuestCardList.ShowList();

            _gamepadDesc.SetDescListGroup(0);
        }
    }

    #region [STAGE MENU]

    /// <summary>
    /// Every menu button gets the same open-popup action, then all of them start disabled until a
    /// Move phase. Button 0 is shown in free mode and hidden in story stage 1; other story stages
    /// leave it unchanged.
    /// </summary>
    private void InitStageMenuBtns()
    {
        // swipe 된 경우, 동일한 event listener가 중복으로 등록될 수 있어, 팝업 매니저에서 이벤트리스너 먼저 정리하는 로직 있음 / 2022-02-24.
        Action<StageMenuTab> actionOpenPopup = (StageMenuTab menuType) => OpenMenuPopup(menuType);
        for (int n = 0; n < _stageBtns.Length; n++)
        {
            _stageBtns[n].InitBtn(actionOpenPopup);
        }

        if (_isFreeMode)
            _stageBtns[0].gameObject.SetActive(true);
        else if (RecordDataManager.Instance.CurStageNum == 1)
            _stageBtns[0].gameObject.SetActive(false);
        
        SetActiveStageMenuBtns(false);
    }

    private void SetActiveStageMenuBtns(bool isActive)
    {
        for (int n = 0; n < _stageBtns.Length; n++)
        {
            _stageBtns[n].EnableButton(isActive);
        }
    }
    #endregion [STAGE MENU]

    #region /// CONDITIONS ///

    /// <summary>
    /// 연회 이벤트의 퀘스트 자극에 관한 효과에 의해, 전투진입조건 미충족 시 게임오버가 일어나면 True
    /// </summary>
    bool IsUnavailableByQuestFailedByBattle => QuestManager.Instance.HasFailedEssentialQuestAboutPreBattle;
    /// <summary>
    /// Checked only in the Move phase, and ExecutePhaseAction consults it only for story stages
    /// that need the tutorial.
    /// </summary>
    bool IsUnavailableByInnEventsWithTutorialOnMovePhase => (PhaseManager.Instance.CurrentType == PhaseType.Move) && InnEventManager.Instance.CheckUnavailableExecuteMoveWithEvent();
    /// <summary>
    /// Blocks starting a battle when an inn event forbids it during the Battle phase.
    /// </summary>
    bool IsUnavailableByInnEventsOnBattlePhase => (PhaseManager.Instance.CurrentType == PhaseType.Battle) && InnEventManager.Instance.CheckUnavailableStartBattleWithEvent();
    #endregion /// CONDITIONS ///
    
    #region /// TEST ///
    /// <summary>
    /// Developer clear is ignored outside the Move phase. In free mode it shows the free-mode
    /// result popup, and in story week 4 it first forces an S rank.
    /// </summary>
    public void OnClickDevStageClearBtn()
    {
        if (PhaseManager.Instance.CurrentType != PhaseType.Move)
            return;
        
        if (_isFreeMode)
        {
            PhaseManager.Instance.ShowGameResultPopupByStageClearOnFM(true);
            return;
        }
        
        // For Debug
        if (RecordDataManager.Instance.CurWeekNum == 4)
            RecordDataManager.Instance.RecordData.curThemeInfo.SetRankSForTest();
        
        GameResultPopup.Instance.Show();
    }

    public void OnClickDevSpawnBtn()
    {
        if (PhaseManager.Instance.CurrentType != PhaseType.Move)
            return;

        // The name comes from the input field through OnChangeDevSpawnUName.
        var chData = TableDataManager.Instance.FindCharacterData(_devSpawnUName);
        if (chData == null)
        {
            Debug.Log("##### Not Valid UName");
            return;
        }

        // Rejects characters that cannot spawn in story mode, and every STORY-grade character.
        if (!chData.IsSpawnableOnStory() || chData.grade == CharacterGrade.STORY)
        {
            Debug.LogError("##### Not Valid - Is Not Spawnable Type (Not in Pool or Story Unit)");
            return;
        }
        
        // The spawn is booked for the turn after the current one.
        int nextTurnCount = CommonMethods.CurTurnCount + 1;

        // NORMAL characters skip the check for a spawn already reserved next turn, so they can be
        // reserved more than once.
        if (chData.grade != CharacterGrade.NORMAL && 
            SpawnManager.Instance.FindCharSpawnData(chData, nextTurnCount, nextTurnCount, false) != null)
        {
            Debug.LogError("##### Not Valid - Already Be Reserved To Spawn Next Turn");
            return;
        }

        if (SpawnManager.Instance.AddCharactersToSpawnTimeTable(nextTurnCount, chData.uName, chData.camp) != null)
        {
            // After a success the name becomes "-Reserved-", so clicking again looks that up and
            // fails until a new name is typed.
            _devSpawnUName = "-Reserved-";
            _inputFieldAdv.value = _devSpawnUName;
        }
        else
        {
            Debug.LogError("##### Failed To Spawn Adventurer...");
        }
    }
    
    public void OnChangeDevSpawnUName()
    {
        _devSpawnUName = _inputFieldAdv.value;
    }
    
    public void OnClickResetAchieveBtn()
    {
        if (PhaseManager.Instance.CurrentType != PhaseType.Move)
            return;

        // Resets only the achievement whose ID was last typed into the field, and only during a
        // Move phase.
        Managers.Instance.Achievments.ResetAchievementForTest(_devAchieveID);
    }

    public void OnChangeDevAchieveID()
    {
        _devAchieveID = _inputFieldAchieve.value;
    }
    #endregion // Test

    #region /// REFERENCE MEMBERS ///
    /// <summary>
    /// These accessors route turn, day, length and tile map reads to the manager for the current
    /// mode.
    /// </summary>
    int CurTurnCount => _isFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
    int CurDayCount => _isFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;
    int TurnLenOnWeek => _isFreeMode ? FM_StageManager.Instance.TurnLenOnWeek : StageManager.Instance.WholeTurnLength;
    public SkillTileMap SkillTileMap => _isFreeMode ? FM_StageManager.Instance.fmSkillTileMap : StageManager.Instance.skillTileMap;
    #endregion /// REFERENCE MEMBERS ///
}
