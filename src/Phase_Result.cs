/*
 * Ends a turn with result popups. OnEnter works out which popups are needed. It then either plays
 * an on-enter inn event, holding the popups back until CheckEventOnEnter sees the dialogue end, or
 * opens them right away. The popups are chained through close callbacks, from turn result to
 * checkout at night or anise events otherwise, with ExecuteAction at the end. OnExecute refreshes
 * expired skills and may start the stage epilogue animation or a level-design event, and
 * CheckEndPhase waits for both to finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class Phase_Result : Phase
{
    private List<CharacterInStage> _characters;

    /// <summary>
    /// True while an on-enter inn event's dialogue is running; CheckEventOnEnter clears it when the
    /// dialogue ends and opens the popups at that point.
    /// </summary>
    private bool _hasInnEventOnEnter;
    private bool _hasInnEventOnExcute;

    /// <summary>
    /// True from the start of the stage success animation until its completion callback runs.
    /// </summary>
    private bool _isPlayingAnim;

    // checkout인 경우는 checkout팝업, 아닌 경우 결과팝업 + (+심플이벤트팝업)
    private bool _isCheckOutTurn;
    /// <summary>
    /// The four popup flags are reset and recomputed by CheckToRequiresUserReady on every OnEnter.
    /// </summary>
    private bool _needTurnResultPopup;
    private bool _needSimpleEventPopup;
    private bool _needAniseEventPopup;

    public override PhaseType Type { get => PhaseType.Result; }
    public override bool IsRequireUserReady => true;

    protected override void OnEnter()
    {
        // This must run before PopupResultOrCheckoutWindow, which reads the flags it sets.
        CheckToRequiresUserReady();
        _hasInnEventOnEnter = PlayInnEventsOnEnter();

        if (!_hasInnEventOnEnter)
            PopupResultOrCheckoutWindow();
    }

    protected override void OnExecute()
    {
        SkillManager.Instance.RefreshExpiredAllSkillCategoriesforResult();
        _hasInnEventOnExcute = PlayInnEventsOnExecute();
    }

    protected override void OnQuit()
    {
        MouseControl.SetCursor(MouseCursorType.Loading);

        if (StageView.Instance.IsFreeMode)
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        else
            StageManager.Instance.UpdateSignObjStateAtEntrance();

        QuestManager.Instance.RefreshQuestItems();
    }


    public override bool CheckEventOnEnter()
    {
        if (_hasInnEventOnEnter)
        {
            if (DialoguePortraitPopup.Instance.isEnd)
            {
                _hasInnEventOnEnter = false;
                PopupResultOrCheckoutWindow();
            }
            else
                return false;
        }

        return true;
    }

    public override bool CheckEndPhase()
    {
        // Both conditions must hold: the epilogue animation has finished and the dialogue it or a
        // level-design event opened has ended.
        if (_hasInnEventOnExcute)
        {
            if (!_isPlayingAnim && DialoguePortraitPopup.Instance.isEnd)
                _hasInnEventOnExcute = false;
            else
                return false;
        }

        return true;
    }

    private void CheckToRequiresUserReady()
    {
        _isCheckOutTurn = false;
        _needTurnResultPopup = false;
        _needSimpleEventPopup = false;
        _needAniseEventPopup = false;

        // For example, one pending quest and no happening items is enough to require the turn
        // result popup.
        if (HappeningCaseManager.Instance.NeedExecuteHpnItems.Count > 0 || QuestManager.Instance.NeedExecuteQuestItems.Count > 0)
            _needTurnResultPopup = true;

        if (CurPeriod == PeriodOfDay.NIGHT)
            _isCheckOutTurn = true;

        // The daily simple-event popup is only considered on the NIGHT checkout turn, while the
        // anise popup can be due in any period.
        if (_isCheckOutTurn && InnManagerOnStage.Instance.SimpleEventCon.NeedDrawSimpleEvent)
            _needSimpleEventPopup = true;

        if (InnManagerOnStage.Instance.AniseEventCon.NeedDrawAniseSimpleEvent)
            _needAniseEventPopup = true;
    }

    /// <summary>
    /// Cases are tried in this order: result popup if anything is pending, then checkout, then
    /// anise events, else ExecuteAction directly. For example, on NIGHT with one pending quest, the
    /// result popup opens first, its close opens checkout, and checkout's close opens simple events
    /// if any are needed.
    /// </summary>
    public void PopupResultOrCheckoutWindow()
    {
        if (_needTurnResultPopup)
        {
            System.Action callback = null;
            if (_isCheckOutTurn) // 놀이턴에도 Result 튑업 + checkout 튑업 종류가 나오도록 함.
            {
                callback = () => { PopupCheckOutWindow(); };
            }
            else
            {
                // normal, day, anise-turn
                callback = () =>
                {
                    if (_needAniseEventPopup)
                    {
                        PopupSimpleEventWindow(true, () =>
                        {
                            InnManagerOnStage.Instance.AniseEventCon.SupplySimpleEventResult();
                            ExecuteAction();
                        });
                    }
                    else
                        ExecuteAction();
                };
            }
            PopupResultWindow(callback);
        }
        else if (_isCheckOutTurn)
        {
            PopupCheckOutWindow();
        }
        else if (_needAniseEventPopup)
        {
            PopupSimpleEventWindow(true, () =>
            {
                InnManagerOnStage.Instance.AniseEventCon.SupplySimpleEventResult();
                ExecuteAction();
            });
        }
        else
            ExecuteAction();
    }

    private void PopupResultWindow(System.Action callbackClose = null)
    {
        HappeningResultPopup popup = HappeningResultPopup.Instance;

        List<object> resultItems = new List<object>();
        List<Quest> refQuests = QuestManager.Instance.NeedExecuteQuestItems;
        List<HappeningItem> refHpnItems = HappeningCaseManager.Instance.NeedExecuteHpnItems;
        resultItems.AddRange(refQuests);
        resultItems.AddRange(refHpnItems);

        // Because the reward step is added with +=, the caller's callback runs first when the
        // popup closes, then quest rewards are supplied and happening items are resolved. A null
        // callbackClose leaves only the reward step.
        callbackClose += () =>
        {
            for (int i = 0; i < refQuests.Count; i++)
                refQuests[i].SupplyQuestReward();
            for (int i = 0; i < refHpnItems.Count; i++)
                refHpnItems[i].Result();
        };

        popup.ShowTurnResultPopup(resultItems, callbackClose);
        MouseControl.SetCursor(MouseCursorType.FinishLoading);
    }

    /// <summary>
    /// The callback passed to ShowCheckOut runs when the checkout closes. It applies checkout to
    /// all characters, adds the day's camp stats to the totals, and then shows any pending simple
    /// events before calling ExecuteAction.
    /// </summary>
    private bool PopupCheckOutWindow()
    {
        bool result = InnManagerOnStage.Instance.ShowCheckOut(() =>
        {
            CharacterManager.Instance.ApplyCheckoutAll();
            InnManagerOnStage.Instance.SumCampStatsOnDayToTotalAtCheckOutTurn();

            if (_needSimpleEventPopup || _needAniseEventPopup)
            {
                PopupSimpleEventWindow(false, () =>
                {
                    if (_needAniseEventPopup)
                        InnManagerOnStage.Instance.AniseEventCon.SupplySimpleEventResult();
                    if (_needSimpleEventPopup)
                        InnManagerOnStage.Instance.SimpleEventCon.SupplySimpleEventResult();

                    ExecuteAction();
                });
            }
            else
                ExecuteAction();
        });
        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        return result;
    }

    /// <summary>
    /// With isOnlyForAnise set, only anise events are shown. Otherwise, when anise events are also
    /// pending, they are listed first and today's simple events are appended, so both appear in a
    /// single popup.
    /// </summary>
    private bool PopupSimpleEventWindow(bool isOnlyForAnise, System.Action callback)
    {
        List<SimpleEventItem> simpleEvents;
        if (isOnlyForAnise)
            simpleEvents = InnManagerOnStage.Instance.AniseEventCon.GetCurrentSimpleEventsOnTurn();
        else if (_needAniseEventPopup)
        {
            simpleEvents = InnManagerOnStage.Instance.AniseEventCon.GetCurrentSimpleEventsOnTurn();
            simpleEvents.AddRange(InnManagerOnStage.Instance.SimpleEventCon.GetCurrentSimpleEventsToday());
        }
        else
            simpleEvents = InnManagerOnStage.Instance.SimpleEventCon.GetCurrentSimpleEventsToday();

        SimpleEventPopup.Instance.ShowSimpleEventPopup(simpleEvents, callback);

        return true;
    }

    protected override bool PlayInnEventsOnEnter()
    {
        if (StageView.Instance.IsFreeMode)
            return false;

        // In story mode, week code "theme01_stage01" on turn 4 applies the "w01_stage_t05" event
        // directly instead of the general on-enter check.
        if (RecordDataManager.Instance.CurWeekCode == "theme01_stage01" && StageManager.Instance.TurnCount == 4)
        {
            return InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t05");
        }
        else if (InnEventManager.Instance.CheckEvent_OnEnter_Result())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The stage epilogue takes precedence, and the level-design event is checked only when no
    /// epilogue was started.
    /// </summary>
    private bool PlayInnEventsOnExecute()
    {
        if (IsShowStageEpilogue())
            return true;

        if (IsShowInnEventsByLevelDesign())
            return true;

        return false;
    }

    /// <summary>
    /// Runs only in story mode, on the last turn, and only when the stage clear check passes. It
    /// spawns the success message at the origin, raises _isPlayingAnim, and when the animation
    /// completes it clears the flag and applies the week's eventOnPostStage.
    /// </summary>
    private bool IsShowStageEpilogue()
    {
        if (StageView.Instance.IsFreeMode)
            return false;

        if (!StageManager.Instance.IsLastTurn)
            return false;

        if (QuestManager.Instance.CheckStageClearAtLastTurn() == false)
            return false;

        WeekInitData weekInitData = StageManager.Instance.CurWeekInitData;

        Transform go = UILoader.SpawnByPath("Prefabs/Effects/StageSuccessMsg");
        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.one;

        _isPlayingAnim = true;
        go.GetComponent<StageSuccessMsg>().Play(weekInitData.stageNumber, () =>
        {
            _isPlayingAnim = false;
            InnEventManager.Instance.ApplyInnEventsOnStage(weekInitData.eventOnPostStage);
        });

        return true;
    }

    private bool IsShowInnEventsByLevelDesign()
    {
        if (StageView.Instance.IsFreeMode)
            return false;

        return InnEventManager.Instance.CheckEvent_OnExecute_Result();
    }
}
