/*
 * Fires story events and routes per-week story rules. The three Apply methods follow the same
 * order. First they reject unusable input or a one-time event that has already occurred. Then they
 * invoke the event's prev callback, start its dialogue with the end callback attached (or call the
 * end callback at once when there is no dialogue), and finally set the occurrence flag and record
 * the collection stamp. Callbacks are found by name through reflection on this class, so the
 * callback names in event data must match instance methods such as the SInnE_ handlers. The Check,
 * Get and Has dispatchers read the current story week, forward to a per-week handler, and fall
 * back to a default value for other weeks; most of them also return that default in free mode.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.PlayerLoop;

/// <summary>
/// 스토리 이벤트 발생과 주차별 이벤트 분기를 담당
/// </summary>
public partial class InnEventManager
{
    /// <summary>
    /// Backing field for Instance; it stays null until Instance is first read.
    /// </summary>
    private static InnEventManager _instance;

    /// <summary>
    /// Lazily created singleton. The first read builds the manager with a plain constructor, so it
    /// is not a scene object and has no Unity lifecycle; later reads return that same object.
    /// </summary>
    public static InnEventManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InnEventManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// 쓰이지 않는 경로로 이벤트를 일으키고 싶을 때 사용
    /// </summary>
    /// <param name="innEventData"></param>
    public void ApplyInnEventsOnPreInter(InnEventData innEventData)
    {
        // Null data is ignored silently. Because this method returns nothing, callers cannot tell
        // a skipped event from a fired one.
        if (innEventData == null)
            return;

        EventLoc locationType = innEventData.eventLocation;
        // Only events marked for the pre-intermission location run here; data with any other
        // eventLocation is dropped without effect.
        if (locationType != EventLoc.LOC_PREINTER)
            return;

        // 1회성 이벤트인 경우 이미 일어난 이벤트인지를 검사
        if (!innEventData.isRepeatable)
        {
            // For one-time events, occurrence is checked in RecordDataManager, the same store the
            // flag is written to below. Repeatable events skip this check and fire on every call.
            if (RecordDataManager.Instance.IsOccuredEvent(innEventData.uName))
            { return; }
        }

        // 먼저 원고를 불러오고
        var prevMethodInfo = GetCallbackMethod(innEventData.prevCallbackName);
        // The prev callback runs before the dialogue starts and is invoked with no arguments, so
        // its method must take no parameters or Invoke throws TargetParameterCountException. A
        // null or unmatched name yields null, which the ?. skips.
        prevMethodInfo?.Invoke(this, null);
        // 원고를 불러온 후 원고의 끝나는 시점에 이벤트 콜백을 등록
        var endMethodInfo = GetCallbackMethod(innEventData.endCallbackName);

        if (!string.IsNullOrEmpty(innEventData.dialogueName))
        {
            // With a dialogue, the end callback and this instance as its target are handed to the
            // popup, so invoking the end callback is left to the popup rather than done here.
            DialoguePortraitPopup.Instance.Begin(innEventData.dialogueName, endMethodInfo, this);
        }
        else
        {
            // On this path the end callback is also invoked without arguments, whereas the other
            // two Apply methods pass param.
            endMethodInfo?.Invoke(this, null); // 대화가 없으면 이벤트는 바로 발생
        }
        
        // 이벤트 플래그 수정
        bool isOccured = true;
        // The flag and the stamp are written right after Begin returns, without waiting for the
        // dialogue to end. They are written for repeatable events as well.
        RecordDataManager.Instance.TurnOnInnEventFlag(innEventData.uName, isOccured);
        // 스탬프 즉시 기록
        Managers.Instance.CurTotalCollection.RecordTotalCollection_InnEvent(innEventData.uid);
    }

    /// <summary>
    /// 이벤트를 발동시키면 true, 이벤트가 없는 경우 false를 반환
    /// </summary>
    /// <param name="innEventUName"></param>
    /// <param name="param">애니 요청 등 추가 옵션</param>
    public bool ApplyInnEventsOnIntermission(string innEventUName, object[] param = null)
    {
        // Returns false with no side effects for a null name, a name with no table row, or a
        // one-time event that already occurred. True means the callbacks were started and the flag
        // and stamp were recorded.
        if (innEventUName == null)
            return false;

        // Unlike the pre-intermission path, the data is looked up by name here and its event
        // location is not checked.
        InnEventData innEventData = TableDataManager.Instance.FindInnEventData(innEventUName);
        if (innEventData == null)
            return false;

        // 1회성 이벤트인 경우 이미 일어난 이벤트인지를 검사
        if (!innEventData.isRepeatable)
        {
            if (RecordDataManager.Instance.IsOccuredEvent(innEventUName))
            { return false; }
        }

        // 먼저 원고를 불러오고
        var prevMethodInfo = GetCallbackMethod(innEventData.prevCallbackName);
        // The prev callback gets null arguments. param reaches only the end callback, and only on
        // the no-dialogue branch, so when a dialogue exists the extra options are not passed on.
        prevMethodInfo?.Invoke(this, null);
        // 원고를 불러온 후 원고의 끝나는 시점에 이벤트 콜백을 등록
        var endMethodInfo = GetCallbackMethod(innEventData.endCallbackName);

        if (!string.IsNullOrEmpty(innEventData.dialogueName))
        {
            DialoguePortraitPopup.Instance.Begin(innEventData.dialogueName, endMethodInfo, this);
        }
        else
        {
            // param is used as the argument array, so its length and types must match the end
            // callback's parameters; for example, a one-parameter callback needs an array of
            // exactly one element.
            endMethodInfo?.Invoke(this, param); // 대화가 없으면 이벤트는 바로 발생
        }

        // 이벤트 플래그 수정
        bool isOccured = true;
        RecordDataManager.Instance.TurnOnInnEventFlag(innEventData.uName, isOccured);
        // 스탬프 즉시 기록
        Managers.Instance.CurTotalCollection.RecordTotalCollection_InnEvent(innEventData.uid);

        return true;
    }


    public bool ApplyInnEventsOnStage(string innEventUName, object[] param = null)
    {
        // Free mode is read once up front so the occurrence check and the flag write below go to
        // the same manager: FM_StageManager in free mode, StageManager otherwise.
        // RecordDataManager is not touched on this path.
        bool isFMOn = StageView.Instance.IsFreeMode;

        if (innEventUName == null)
            return false;

        InnEventData innEventData = TableDataManager.Instance.FindInnEventData(innEventUName);
        if (innEventData == null)
            return false;

        // 1회성 이벤트인 경우 이미 일어난 이벤트인지를 검사
        if (!innEventData.isRepeatable)
        {
            // The one-time check reads only the manager that matches the current mode.
            if (isFMOn)
            {
                if (FM_StageManager.Instance.IsOccuredEvent(innEventUName))
                { return false; }
            }
            else
            {
                if (StageManager.Instance.IsOccuredEvent(innEventUName))
                { return false; }
            }           
        }

        // 먼저 원고를 불러오고
        var prevMethodInfo = GetCallbackMethod(innEventData.prevCallbackName);
        // Unlike the other two paths, param is also passed to the prev callback. With a non-null
        // param, both the prev callback and, when there is no dialogue, the end callback must
        // accept those same arguments.
        prevMethodInfo?.Invoke(this, param);
        // 원고를 불러온 후 원고의 끝나는 시점에 이벤트 콜백을 등록
        var endMethodInfo = GetCallbackMethod(innEventData.endCallbackName);

        if (!string.IsNullOrEmpty(innEventData.dialogueName))
        {
            DialoguePortraitPopup.Instance.Begin(innEventData.dialogueName, endMethodInfo, this);
        }
        else
        {
            endMethodInfo?.Invoke(this, param); // 대화가 없으면 이벤트는 바로 발생
        }

        // 이벤트 플래그 수정
        bool isOccured = true;
        if (isFMOn)
        {
            FM_StageManager.Instance.TurnOnInnEventFlag(innEventData.uName, isOccured);
        }
        else
        {
            StageManager.Instance.TurnOnInnEventFlag(innEventData.uName, isOccured);
        }
        // 스탬프 즉시 기록
        Managers.Instance.CurTotalCollection.RecordTotalCollection_InnEvent(innEventData.uid);

        return true;
    }

    /// <summary>
    /// Resolves a callback name to a public or non-public instance method of this class; static
    /// methods are not matched. This is how event data reaches the SInnE_ handlers.
    /// </summary>
    private MethodInfo GetCallbackMethod(string methodName)
    {
        // A null name means the event has no callback. An unknown name also ends as null because
        // GetMethod finds nothing, and callers skip null with ?.Invoke.
        if (methodName == null)
            return null;
        // GetMethod by name alone throws AmbiguousMatchException when two instance methods share
        // the name, so each callback name must be unique among this class's methods, overloads
        // included. Name matching is case-sensitive.
        return this.GetType()
                   .GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
    }

    /// <summary>
    /// Story week used by the dispatchers below. It comes from RecordDataManager's current stage
    /// number, whereas the multi-stay day check reads StageManager's week data.
    /// </summary>
    private int CurWeekNum_Story
    {
        get
        {
            return RecordDataManager.Instance.CurStageNum;
        }
    }

    public string[] CheverFans
    {
        get
        {
            return _cheverFans;
        }
    }

    /// <summary>
    /// 1턴씩 기준으로 체크하는데 필요한 곳에 연동 바람. (출발시 1회 호출 후 이동/정지시 각각 1회 호출 또는 단일 창고 이용)
    /// </summary>
    public bool IsMultiStayGuestAtTodayOnStage(string charUName, int varDay = 0)
    {
        // Free mode never has multi-stay guests.
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // 해당 주에 대해 체크
        if (!IsTheDayOfMultiStayForStory(varDay))
        {
            return false;
        }

        // 해당 주에 대상 캐릭터가 있는지 체크
        if (!Array.Exists(_multiStayGuests, x => x == charUName))
        {
            return false;
        }

        // True only when the game is in story mode, the adjusted day is a multi-stay day for the
        // current week, and charUName exactly equals one of the entries in _multiStayGuests.
        return true;
    }

    /// <summary>
    /// varDay shifts the checked day backwards: the day tested is DayCount minus varDay. In week 42
    /// with DayCount 3 and varDay 1, day 2 is tested and matches. In week 19 with varDay 0, only
    /// DayCount 2 matches. Every other week returns false.
    /// </summary>
    private bool IsTheDayOfMultiStayForStory(int varDay)
    {
        int curWeekNum = StageManager.Instance.CurWeekInitData.stageNumber;
        int curDay = StageManager.Instance.DayCount- varDay;
        
        if (curWeekNum == 19)
        {
            if (curDay == 2) //대상(빈달,종이인형) 
            {
                return true;
            }
        }
        else if(curWeekNum == 42)
        {            
            if (curDay == 1 || curDay == 2) //목(26일),금(27일) 대상(프라우이,쿠진)
            {
                return true;
            }
        }
            

        return false;
    }



    //--------------------------여관입구를 통해 도착했을 때--------------------------
    public bool CheckEvent_OnEnter_Move()
    {
        // Free mode opts out of the story-week rules. The same early exit opens most dispatchers
        // below, each returning its own neutral value.
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Weeks are matched exactly, and any week without a case returns false. Adding a week
        // therefore needs both a case here and its ForWeek handler.
        switch (CurWeekNum_Story)
        {
            case 7:
                return CheckEvent_OnEnter_MoveForWeek07();
            case 17:
                return CheckEvent_OnEnter_MoveForWeek17();
            case 27:
                return CheckEvent_OnEnter_MoveForWeek27();
            case 30:
                return CheckEvent_OnEnter_MoveForWeek30();
            case 31:
                return CheckEvent_OnEnter_MoveForWeek31();
            case 32:
                return CheckEvent_OnEnter_MoveForWeek32();
            case 38:
                return CheckEvent_OnEnter_MoveForWeek38();
            default:
                return false;
        }
    }


    //--------------------------이동 실행이 불가능한 경우에 대해--------------------------    
    public bool CheckUnavailableExecuteMoveWithEvent()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // This is the widest dispatcher, with 23 week cases, and each week has its own handler.
        switch (CurWeekNum_Story)
        {
            case 1:
                return CheckUnavailableExecuteMoveWithEventForWeek01();
            case 2:
                return CheckUnavailableExecuteMoveWithEventForWeek02();
            case 4:
                return CheckUnavailableExecuteMoveWithEventForWeek04();
            case 6:
                return CheckUnavailableExecuteMoveWithEventForWeek06();
            case 7:
                return CheckUnavailableExecuteMoveWithEventForWeek07();
            case 10:
                return CheckUnavailableExecuteMoveWithEventForWeek10();
            case 14:
                return CheckUnavailableExecuteMoveWithEventForWeek14();
            case 15:
                return CheckUnavailableExecuteMoveWithEventForWeek15();
            case 17:
                return CheckUnavailableExecuteMoveWithEventForWeek17();
            case 18:
                return CheckUnavailableExecuteMoveWithEventForWeek18();
            case 19:
                return CheckUnavailableExecuteMoveWithEventForWeek19();
            case 20:
                return CheckUnavailableExecuteMoveWithEventForWeek20();
            case 24:
                return CheckUnavailableExecuteMoveWithEventForWeek24();
            case 28:
                return CheckUnavailableExecuteMoveWithEventForWeek28();
            case 31:
                return CheckUnavailableExecuteMoveWithEventForWeek31();
            case 35:
                return CheckUnavailableExecuteMoveWithEventForWeek35();
            case 36:
                return CheckUnavailableExecuteMoveWithEventForWeek36();
            case 41:
                return CheckUnavailableExecuteMoveWithEventForWeek41();
            case 42:
                return CheckUnavailableExecuteMoveWithEventForWeek42();
            case 44:
                return CheckUnavailableExecuteMoveWithEventForWeek44();
            case 45:
                return CheckUnavailableExecuteMoveWithEventForWeek45();
            case 47:
                return CheckUnavailableExecuteMoveWithEventForWeek47();
            case 48:
                return CheckUnavailableExecuteMoveWithEventForWeek48();
            default:
                return false;
        }
    }

    //--------------------------Move Phase를 빠져나갈 때만 이벤트 트리거만 동작할 때(MovePhase기준 전후 제외) 검사--------------------------
    public bool CheckEventTriggerOnly_OnQuit_Move()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Only weeks 31 and 36 react when the move phase is left.
        switch (CurWeekNum_Story)
        {
            case 31:
                return CheckEventTriggerOnly_OnQuit_MoveForWeek31();
            case 36:
                return CheckEventTriggerOnly_OnQuit_MoveForWeek36();
            default:
                return false;
        }
    }


    //--------------------------PrevCostFormula만 발동했을 때--------------------------
    public bool CheckEvent_UseCharacterTokenOnStory(CostType costType, bool isOnMovePhase = false, bool isBySkill = true)
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Only week 28 reacts to character token use. isOnMovePhase and isBySkill are forwarded
        // unchanged, and isBySkill is true when a caller omits it.
        if (CurWeekNum_Story == 28)
        {
            return CheckEvent_UseCharacterTokenOnWeek28(costType, isOnMovePhase, isBySkill);
        }

        return false;
    }

    //--------------------------방해로 BannedSkill진입을 시도해 이벤트가 실행되었을 때(solo 페이즈에서 사용됨)--------------------------
    public bool CheckEvent_AfterTryToExecuteBannedSkillOnStory(bool isOnMovePhase, int groupID)
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Only week 36 handles attempted banned skills; groupID is passed through unchanged.
        if (CurWeekNum_Story == 36)
        {
            return CheckEvent_AfterTryToExecuteBannedSkillOnStoryOnWeek36(isOnMovePhase, groupID);
        }

        return false;
    }


    //--------------------------전투윈도우 창 시작시--------------------------
    public bool CheckEvent_OnBattleWindowInit()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Battle window init events exist only for weeks 35 and 36.
        switch (CurWeekNum_Story)
        {
            case 35:
                return CheckEvent_OnBattleWindowInitForWeek35();
            case 36:
                return CheckEvent_OnBattleWindowInitForWeek36();
            default:
                return false;
        }
    }


    //--------------------------전투가 이루어지지 않는 에피소드에 대해 (전투 선택창 밀어버리는 방식)--------------------------
    public bool CheckUnavailableStartBattleWithEvent()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Weeks 2, 9, 28 and 35 can block the battle start. Week 35 also has rules at battle
        // window init, skill reservation, battle end, result entry and special-guest rooms.
        switch (CurWeekNum_Story)
        {
            case 2:
                return CheckUnavailableStartBattleWithEventForWeek02();
            case 9:
                return CheckUnavailableStartBattleWithEventForWeek09();
            case 28:
                return CheckUnavailableStartBattleWithEventForWeek28();
            case 35:
                return CheckUnavailableStartBattleWithEventForWeek35();
            default:
                return false;
        }
    }

    //--------------------------스킬 진입이 불가능한 경우--------------------------
    public bool CheckUnReservableBattleSkillWithEvent(BattleSkill selectSkill, CampType selectCamp)
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Only week 35 can refuse a skill reservation; every other week returns false.
        if (CurWeekNum_Story == 35)
        {
            return CheckUnReservableBattleSkillWithEventForWeek35(selectSkill, selectCamp);
        }

        return false;
    }

    //--------------------------소멸 이벤트, 이 경우 이벤트의 발생여부에 따라 소멸이 되지 않을 수 있다.--------------------------
    public bool CheckEventBeforeUnitDie(string uName)
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // Only week 14 can intercept a unit's removal.
        if (CurWeekNum_Story == 14)
        {
            return CheckUnitDieEventForWeek14(uName);
        }

        return false;
    }



    //--------------------------전투 종료 스트립트 진입 직전--------------------------
    public bool CheckEvent_BeforeEndBattleOnStory()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // The battle-end weeks are the same as those in CheckUnavailableStartBattleWithEvent, with
        // week 14 added.
        switch (CurWeekNum_Story)
        {
            case 2:
                return CheckEvent_BeforeEndBattleOnStoryForWeek02();
            case 9:
                return CheckEvent_BeforeEndBattleOnStoryForWeek09();
            case 14:
                return CheckEvent_BeforeEndBattleOnStoryForWeek14();
            case 28:
                return CheckEvent_BeforeEndBattleOnStoryForWeek28();
            case 35:
                return CheckEvent_BeforeEndBattleOnStoryForWeek35();
            default:
                return false;
        }
    }

    //--------------------------여관에 도착했을 때 미리 해야할 일이 있을 때(통과, 위치 결정지, 여관 도착 후)--------------------------
    public bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInn()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        switch (CurWeekNum_Story)
        {
            case 14:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek14();
            case 16:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek16();
            case 17:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek17();
            case 18:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek18();
            case 19:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek19();
            case 20:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek20();
            case 21:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek21();
            case 31:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek31();
            case 32:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek32();
            case 33:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek33();
            case 34:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek34();
            case 36:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek36();
            case 47:
                return CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek47();
            default:
                return false;
        }
    }

    //--------------------------Result Phase로 진입시 발생--------------------------
    public bool CheckEvent_OnEnter_Result()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        switch (CurWeekNum_Story)
        {
            case 14:
                return CheckEvent_OnEnter_ResultForWeek14();
            case 15:
                return CheckEvent_OnEnter_ResultForWeek15();
            case 16:
                return CheckEvent_OnEnter_ResultForWeek16();
            case 18:
                return CheckEvent_OnEnter_ResultForWeek18();
            case 19:
                return CheckEvent_OnEnter_ResultForWeek19();
            case 20:
                return CheckEvent_OnEnter_ResultForWeek20();
            case 24:
                return CheckEvent_OnEnter_ResultForWeek24();
            case 31:
                return CheckEvent_OnEnter_ResultForWeek31();
            case 32:
                return CheckEvent_OnEnter_ResultForWeek32();
            case 35:
                return CheckEvent_OnEnter_ResultForWeek35();
            case 36:
                return CheckEvent_OnEnter_ResultForWeek36();
            case 40:
                return CheckEvent_OnEnter_ResultForWeek40();
            default:
                return false;
        }
    }

    //--------------------------Result Phase 실제 실행 시 발생--------------------------
    public bool CheckEvent_OnExecute_Result()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        switch (CurWeekNum_Story)
        {
            case 7:
                return CheckEvent_OnExecute_ResultForWeek07();
            case 8:
                return CheckEvent_OnExecute_ResultForWeek08();
            case 10:
                return CheckEvent_OnExecute_ResultForWeek10();
            case 36:
                return CheckEvent_OnExecute_ResultForWeek36();
            case 42:// **이벤트(다이지 후 압박 가차) 해결 후 발생
                return CheckEvent_OnExecute_ResultForWeek42();
            case 48:
                return CheckEvent_OnExecute_ResultForWeek48();
            default:
                return false;
        }
    }

    //--------------------------크로스로드에서 진입이 필수일 경우--------------------------
    public bool CheckEvent_CharacterFindPathOnCrossRoadWithMustEnter(string charUName)
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        // charUName is forwarded only to the week 16 and week 31 handlers.
        switch (CurWeekNum_Story)
        {
            case 16:
                return CheckEvent_CharacterFindPathForWeek16(charUName);
            case 31:
                return CheckEvent_CharacterFindPathForWeek31(charUName);
            default:
                return false;
        }
    }

    //--------------------------날씨 조성 진행 시 발생하는 분기--------------------------
    public bool CheckAvailableForSetWeatherSkillOnStory(int closeTileRow, CampType camp) //반달 Week : 19
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        if (CurWeekNum_Story == 19)
        {
            return CheckAvailableForSetWetherSkillOnStoryWeek19(closeTileRow, camp);
        }

        // The default here is permissive: weeks other than 19 return true, while free mode returns
        // false, so the two cases give opposite results for the same call.
        return true;
    }

    //--------------------------다른 손님 검사보다 우선되어 체크될 사항--------------------------
    public int GetPriorityForPickVisitorsOnStory(string unitUName)
    {
        if (StageView.Instance.IsFreeMode)
        {
            // Zero is the result for free mode and for weeks without a priority rule.
            return 0;
        }

        switch (CurWeekNum_Story)
        {
            case 16:
                return GetPriorityForPickVisitorsOnStoryWeek16(unitUName);
            case 19://반달 체크 후 배회
                return GetPriorityForPickVisitorsOnStoryWeek19(unitUName);
            case 20://밤비 store에 입장하면 체크
                return GetPriorityForPickVisitorsOnStoryWeek20(unitUName);
            case 31:
                return GetPriorityForPickVisitorsOnStoryWeek31(unitUName);
            case 32://**쿠진 최우선 호출
                return GetPriorityForPickVisitorsOnStoryWeek32(unitUName);
            case 36:
                return GetPriorityForPickVisitorsOnStoryWeek36(unitUName);
            default:
                return 0;
        }
    }

    //--------------------------특별 손님이 방에 진입하려 할 때--------------------------
    public int GetRoomTypeForSpecialGuest(CharacterInStage visitor)
    {
        if (StageView.Instance.IsFreeMode)
        {
            // The value 99 is returned both in free mode and for every week without a
            // special-guest rule, so the result alone does not tell those two cases apart.
            return 99;
        }

        switch (CurWeekNum_Story)
        {
            case 31:
                return GetRoomTypeForSpecialGuestWeek31(visitor);
            case 32:
                return GetRoomTypeForSpecialGuestWeek32(visitor);
            case 35:
                return GetRoomTypeForSpecialGuestWeek35(visitor);
            case 36:
                return GetRoomTypeForSpecialGuestWeek36(visitor);
            default:
                return 99;
        }
    }

    //--------------------------각각 캐릭터 종류에 맞게 몇 개까지는 받을 수 있는지에 대한 정보--------------------------
    /// <summary>
    ///  (specCount, noPickCount)
    /// </summary>
    /// <param name="candidates"></param>
    /// <returns></returns>
    public (int suiteVacancy, int commonVacancy) GetSpecCountVacancyBySpecaiGuest(List<CharacterInStage> candidates, CampType camp = CampType.NONE)
    {
        if (StageView.Instance.IsFreeMode)
        {
            // (-1, -1) is the pair returned in free mode and for weeks other than 32 and 36.
            return (-1, -1);
        }

        switch (CurWeekNum_Story)
        {
            case 32:
                // The camp argument is not forwarded: both week handlers receive CampType.NONE
                // whatever the caller passed.
                return GetSpecCountVacancyBySpecaiGuestWeek32(candidates, CampType.NONE);
            case 36:
                return GetSpecCountVacancyBySpecaiGuestWeek36(candidates, CampType.NONE);
            default:
                return (-1, -1); ;
        }
    }


    //--------------------------건물을 이용할 때(특정 손님에 한해)--------------------------
    public string GetUsingFacilBuildIDBySpecaiGuest(CharacterInStage visitor)
    {
        if (StageView.Instance.IsFreeMode)
        {
            // null is returned in free mode and for weeks other than 36.
            return null;
        }

        if (CurWeekNum_Story == 36)
        {
            return GetUsingFacilBuildIDBySpecaiGuestWeek36(visitor);
        }
        
        return null;
    }

    //--------------------------타일로 체크하는 제약 이벤트--------------------------
    public bool HasRestrictByStoryEvent(int tilePosIndex, int boughtStep, int ownStep, int unlockStep, CampType camp)
    {
        // This dispatcher has no free-mode exit, so the week rule applies in either mode. Weeks 18
        // to 20 share one chapter handler and weeks 21 to 24 share another, and all handlers take
        // the same tile and step arguments.
        switch (CurWeekNum_Story)
        {
            case 2:
                return HasRestrictByStoryEventOnWeek02(tilePosIndex, boughtStep, ownStep, unlockStep, camp);
            case 18:
            case 19:
            case 20:
                return HasRestrictByStoryEventOnChap05(tilePosIndex, boughtStep, ownStep, unlockStep, camp);
            case 21:
            case 22:
            case 23:
            case 24:
                return HasRestrictByStoryEventOnChap06(tilePosIndex, boughtStep, ownStep, unlockStep, camp);
        }

        return false;
    }



    //--------------------------스토리 당 캐릭터가 원하도록 수정하는 방식(스펙트럼행동 손님은 제외됨)--------------------------
    public (bool isApply, string iName) GetFacilityIDToWant_ByStory(CharacterInStage visitor)
    {
        if (StageView.Instance.IsFreeMode)
        {
            return (false, null);
        }

        // Only week 36 overrides the wanted facility; (false, null) is the result for free mode
        // and for every other week.
        if (CurWeekNum_Story == 36)
        {
            return GetFacilityIDToWant_ByStoryForWeek36(visitor);
        }

        return (false, null);
    }




    //--------------------------출근 생성 타임테이블 재설정--------------------------
    public bool IsNeedSpecialRuleForSpawnTimeTable
    {
        get
        {
            // Pairs with SetNumOfUnitsPerTurnBySpecialRule, which checks week 44 but not free
            // mode, so this property is where free mode is excluded.
            if (StageView.Instance.IsFreeMode)
            {
                return false;
            }

            if (CurWeekNum_Story == 44)
            {
                return true;
            }

            return false;
        }
    }

    //--------------------------출근 생성 타임테이블 재설정--------------------------
    public int[] SetNumOfUnitsPerTurnBySpecialRule(int totalSpawnNum)
    {
        if (CurWeekNum_Story== 44)
        {
            return SetNumOfUnitsPerTurnBySpecialRuleForWeek44(totalSpawnNum);
        }

        // Any other week gets a zero-filled array with one slot per turn,
        // CommonMethods.TurnLenOnWeek long, so callers can index it by turn without a null check.
        return new int[CommonMethods.TurnLenOnWeek];
    }

    //--------------------------로비에 나갈 때 이벤트 관련--------------------------
    public bool CheckEvent_EnterLobbyFromAttic()
    {
        // Week 2 fires its lobby event directly through the intermission path and returns whether
        // it actually fired, which for a one-time event happens only the first time. No free-mode
        // check is made here.
        switch (CurWeekNum_Story)
        {
            case 2:
                return ApplyInnEventsOnIntermission("w02_lobby_01T");
            case 34:
                return CheckEvent_EnterLobbyFromAtticForWeek34();
            default:
                return false;
        }
    }

    //--------------------여관 경영 진입 전 모든 행동 제약 여부--------------------    
    public bool HasRestrictionByTutorialAtExitManageInn()
    {
        // Weeks 17 to 19 share one handler and weeks 21 to 24 share another. Like the stage-start
        // check below, this runs regardless of free mode.
        switch (CurWeekNum_Story)
        {
            case 2:
                return HasRestrictionByTutorialAtExitManageInnForWeek02();
            case 17:
            case 18:
            case 19:
                return HasRestrictionByTutorialAtExitManageInnForWeek17to19();
            case 20:
                return HasRestrictionByTutorialAtExitManageInnForWeek20();
            case 21:
            case 22:
            case 23:
            case 24:
                return HasRestrictionByTutorialAtExitManageInnForChap06();
            case 34:
                return HasRestrictionByTutorialAtExitManageInnForWeek34();
            default:
                return false;
        }
    }

    //--------------------스테이지 진입 전 모든 행동 제약 여부--------------------
    public bool HasRestrictionStartingStageByTutorial()
    {
        // Weeks are grouped the same way as in the inn-exit check, with week 5 added for stage
        // start only.
        switch (CurWeekNum_Story)
        {
            case 2:
                return HasRestrictionStartingStageByTutorialForWeek02();
            case 5:
                return HasRestrictionStartingStageByTutorialForWeek05();
            case 17:
            case 18:
            case 19:
                return HasRestrictionStartingStageByTutorialForWeek17to19();
            case 20:
                return HasRestrictionStartingStageByTutorialForWeek20();
            case 21:
            case 22:
            case 23:
            case 24:
                return HasRestrictionStartingStageByTutorialForChap06();
            case 34:
                return HasRestrictionStartingStageByTutorialForWeek34();
            default:
                return false;
        }
    }

    void SInnE_resultOnEnterCommon_E() // 이벤트로 팝업창을 띄우는 경우(결과 페이즈를 유도하는 경우 등등)를 제외하고 대화 후 결과창으로 이어지지 않도록 검사하는 함수
    {
        // The phase type is checked first so that the cast below runs only in the Result phase.
        // The cast relies on CurrentPhase being a Phase_Result whenever CurrentType is Result;
        // otherwise it throws InvalidCastException.
        if (PhaseManager.Instance.CurrentType != PhaseType.Result)
            return;

        ((Phase_Result)PhaseManager.Instance.CurrentPhase).PopupResultOrCheckoutWindow();
    }

    void SInnE_diagW03_S04B_E() // 이벤트 수행 후 퀘스트 발동
    {
        // The quest is drawn for the following turn; with TurnCount 5 it is scheduled for turn 6.
        int nextTurn = StageManager.Instance.TurnCount + 1;

        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t01S03_s2", nextTurn);
    }

    void SInnE_diagW03_S07_E() // 진입불가 일괄 적용
    {
        Debug.Log("여관에 진입불가 효과 걸기");
        SupportEffectData supEffectData = TableDataManager.Instance.FindSupportEffectData("sup_Inn_CloseInn");
        // If the support effect row is missing, this callback ends quietly without attaching the
        // effect.
        if (supEffectData == null)
        {
            return;
        }

        int turnCount = StageManager.Instance.TurnCount;

        // The effect ID joins the no-name tag, the effect uName, the turn padded to two digits
        // with a T suffix, and the INN camp, using the spawn-ID separator. Turn 3 becomes 03T and
        // turn 12 stays 12T, while a turn of 100 or more keeps all its digits.
        string supEffectID = $"{DIConstants.NoNameTagForGenID}-{supEffectData.uName}{DIConstants.SeparatorForSpawnID}{turnCount:D2}T{DIConstants.SeparatorForSpawnID}{CampType.INN}";
        int time = CommonMethods.ConvertStrTurnInfoToInt("0D") + 1;
        InnManagerOnStage.Instance.AttachSupEffect(supEffectData, supEffectID, time, "");
    }

    void SInnE_diagW03_S10_E()
    {        
        Debug.Log("여관에 걸려있던 진입불가 효과 제거");
    }

    void SInnE_week03_story_s1l_E()
    {
        // These occurrence checks read StageManager directly, even in free mode, while
        // ApplyInnEventsOnStage picks its manager by mode. Exactly one of s1k, s1j or s1h is
        // attempted per call; it still passes the one-time guard, and its bool result is ignored.
        if (StageManager.Instance.IsOccuredEvent("week03_story_s1b"))
        {
            //별도 이벤트가 존재하는 우선순위 체크
            if (StageManager.Instance.IsOccuredEvent("week03_story_s1g"))
            {
                //가장 우선순위 높음
                ApplyInnEventsOnStage("week03_story_s1k");
            }
            else//없으면 우선도 2 파출 체크
            {
                ApplyInnEventsOnStage("week03_story_s1j");
            }
        }
        else//s1b 본 적 없으면 우선도 3 빈달 출동준비
        {
            ApplyInnEventsOnStage("week03_story_s1h");
        }
    }

    /// <summary>
    /// Sets the gallery flag before recording the collection entry, using the same uid for both.
    /// The unlock handlers below call this directly.
    /// </summary>
    void SInnE_UnlockGalleryCG(int galleryUid)
    {
        RecordDataManager.Instance.TurnOnColGalleryFlag(galleryUid);
        // 수집연동 식 작성 후 갤러리 정산
        Managers.Instance.CurTotalCollection.RecordTotalCollection_Gallery(galleryUid);
    }

    /// <summary>
    /// Each unlock handler readies its skills and then unlocks one fixed gallery entry. The Sara2
    /// handler readies five skills before its gallery entry.
    /// </summary>
    void SInnE_Unlock_Sara1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_Promote");
        SInnE_UnlockGalleryCG(799006);
    }
    void SInnE_Unlock_Sara2_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CopyCat");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_HandOut");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_FoodStall");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_Caffeine");
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Sara_CC_Wheel");
        SInnE_UnlockGalleryCG(799017);
    }

    void SInnE_Unlock_Bami1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Bami_WaitMoment");
        SInnE_UnlockGalleryCG(799007);
    }
    void SInnE_Unlock_Bami2_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Bami_Busker");
        SInnE_UnlockGalleryCG(799021);
    }
    void SInnE_Unlock_Butter1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("bSkill_Butter_Engagement");
        SInnE_UnlockGalleryCG(799009);
    }
    void SInnE_Unlock_Butter2_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Butter_Ambush");
        SInnE_UnlockGalleryCG(799015);
    }

    void SInnE_Unlock_May1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_May_SimplePortal");
        SInnE_UnlockGalleryCG(799012);
    }
    void SInnE_Unlock_May2_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("bSkill_May_Cleanup");
        SInnE_UnlockGalleryCG(799020);
    }


    /// <summary>
    /// Highlights the base skill button when the base skill is in MoveSkills, otherwise the _lv2
    /// variant; if neither is owned, the _lv2 name is still highlighted. The handlers below follow
    /// the same pattern.
    /// </summary>
    void SInnE_PointUp_SaraS()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Sara_Promote"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Sara_Promote", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Sara_Promote_lv2", true);
        }
    }

    void SInnE_PointUp_SaraS2()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Sara_CopyCat"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Sara_CopyCat", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Sara_CopyCat_lv2", true);
        }
    }

    void SInnE_PointUp_BamiS()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Bami_WaitMoment"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Bami_WaitMoment", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Bami_WaitMoment_lv2", true);
        }
    }

    void SInnE_PointUp_BamiS2()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Bami_Busker"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Bami_Busker", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Bami_Busker_lv2", true);
        }
    }

    /// <summary>
    /// Butter's engagement skill is looked up in BattleSkills and highlighted with the BATTLE card
    /// type. The list searched and the card type agree here, as they do for May's cleanup skill
    /// below.
    /// </summary>
    void SInnE_PointUp_ButterS()
    {
        if (SkillManager.Instance.BattleSkills.Exists(x => x.UName == "bSkill_Butter_Engagement"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.BATTLE, "bSkill_Butter_Engagement", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.BATTLE, "bSkill_Butter_Engagement_lv2", true);
        }
    }

    void SInnE_PointUp_ButterS2()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Butter_Ambush"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Butter_Ambush", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_Butter_Ambush_lv2", true);
        }
    }

    void SInnE_PointUp_MayS()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_May_SimplePortal"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_May_SimplePortal", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.MOVE, "mSkill_May_SimplePortal_lv2", true);
        }
    }

    void SInnE_PointUp_MayS2()
    {
        if (SkillManager.Instance.BattleSkills.Exists(x => x.UName == "bSkill_May_Cleanup"))
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.BATTLE, "bSkill_May_Cleanup", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.BATTLE, "bSkill_May_Cleanup_lv2", true);
        }
    }


    /// <summary>
    /// These handlers take a SkillGroup value cast to int rather than a skill name, so no
    /// base-or-_lv2 check is needed.
    /// </summary>
    void SInnE_PointUp_Handout()
    {
        StageView.Instance.HighlightSkillButtonsForTutorial((int)SkillGroup.M_I_SIGNBOARD, true, true);
    }

    void SInnE_PointUp_FoodStall()
    {
        StageView.Instance.HighlightSkillButtonsForTutorial((int)SkillGroup.M_I_FOODSTALL, true, true);
    }

    void SInnE_PointUp_Caffeine()
    {
        StageView.Instance.HighlightSkillButtonsForTutorial((int)SkillGroup.M_I_CAFFEINE, true, true);
    }

    void SInnE_PointUp_Wheel()
    {
        StageView.Instance.HighlightSkillButtonsForTutorial((int)SkillGroup.M_I_WHEEL, true, true);
    }

    void SInnE_PointUp_LeafletChap()
    {
        StageView.Instance.HighlightSkillButtonsForTutorial((int)SkillGroup.M_I_LEAFLET_CHAP, true, true);
    }

    /// <summary>
    /// Unlike the move-group highlights above, this call passes false as its second argument.
    /// </summary>
    void SInnE_PointUp_Guard()
    {
        StageView.Instance.HighlightSkillButtonsForTutorial((int)SkillGroup.B_I_GUARD, false, true);
    }

    void SInnE_ShowSpawnRow()
    {
        CommonMethods.TiltCameraToRow(1);
    }

    void SInnE_ShowEnterInnRow()
    {
        CommonMethods.TiltCameraToRow(12);
    }

    void SInnE_ShowMiddleRow()
    {
        CommonMethods.TiltCameraToRow(7);
    }

    void SInnE_HighligntPrepare()
    {
        InnLobbyView.Instance.ShowHighlightBtnPreparations(true);
    }

    void SInnE_HighligntManageRooms()
    {
        InnLobbyView.Instance.ShowHighlightBtnManageRooms(true);
    }

    void SInnE_HighlightExecuteBtn()
    {
        StageView.Instance.HighlightExecuteBtnForTutorial();
    }

    /// <summary>
    /// Ends the event by loading the title view.
    /// </summary>
    void SInnE_CBT2407_END_E()
    {
        ViewLoader.Instance.LoadView(ViewType.TitleView);
    }

    void SInnE_diagW04_S02_P()
    {
        // FindObjectOfType returns null when no active CameraControl exists, so this handler needs
        // one in the scene. Both W04 handlers tilt to the same position with the same 0.25 value
        // and differ only in their log text.
        GameObject.FindObjectOfType<CameraControl>().TiltForcingCamera(new Vector3(0, -2f, 49f), 0.25f);
        Debug.Log("퀘스트 캐릭터(항구관리) 반짝이게 하기");
    }

    void SInnE_diagW04_S05_P()
    {
        GameObject.FindObjectOfType<CameraControl>().TiltForcingCamera(new Vector3(0, -2f, 49.0f), 0.25f);
        Debug.Log("퀘스트 캐릭터(산악관리) 반짝이게 하기");
    }
}
