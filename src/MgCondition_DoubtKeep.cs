/*
 * Checks that the doubt state of both the seaside and the mountain camp stays at or below a
 * criterion state parsed by name from the success parameter. Check and reload evaluate the same
 * comparison on the current states and return only SUCCESS or FAILED. GetDoubtState reads the
 * states from the live stage statistics, the saved record or the lobby, depending on the current
 * view. No progress is stored, so final judgement re-evaluates a pending state directly.
 */
using System;
using UnityEngine;

public class MgCondition_DoubtKeep : MgCondition
{
    /// <summary>
    /// Parsed by enum name; Enum.Parse throws if the parameter names no DoubtState member.
    /// </summary>
    private DoubtState      _criterion;
    private string          _paramStrForCond = "";




    public override bool IsDirectlySuccess { get { return false; } }
    public override bool IsDirectlyFailed { get { return false; } }

    
    public override string ParamStrForCond { get { return _paramStrForCond; } }
    public override string RefStrForProgressInfo
    {
        get
        {
            var seaDoubt = GetDoubtState(CampType.SEASIDE);
            var mouDoubt = GetDoubtState(CampType.MOUNTAIN);

            string seaDoubtText = CommonMethods.GetL10N_DoubtState(seaDoubt);
            string mouDoubtText = CommonMethods.GetL10N_DoubtState(mouDoubt);
            // Shown as the seaside text, a slash, then the mountain text.
            return seaDoubtText + "/" + mouDoubtText;
        }
    }




    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }
    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _criterion = (DoubtState)Enum.Parse(typeof(DoubtState), _orgParam_success);
        _paramStrForCond = CommonMethods.GetL10N_DoubtState(_criterion);
    }

    //저장된 값이 없어서(고정값), PlayerData에 있는 Doubt 상태 사용
    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    { //NOTE : QuickLoad 직후에만 사용하므로, Free-mode 보정 없이 진행 - (22.11.07)
        var curSeaDoubt = GetDoubtState(CampType.SEASIDE);
        var curMouDoubt = GetDoubtState(CampType.MOUNTAIN);
    }


    //NOTE : Stage에서 일찍 실패를 알려주지 않고, 마지막 FinalJudge단계에서 체크 (LobbyView에서는 비활용)
    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        var curSeaDoubt = GetDoubtState(CampType.SEASIDE);
        var curMouDoubt = GetDoubtState(CampType.MOUNTAIN);
        // Compares the underlying enum values: if either camp's state is above the criterion the
        // result is FAILED, otherwise SUCCESS.
        return _criterion >= curSeaDoubt && _criterion >= curMouDoubt 
            ? MgCondState.SUCCESS : MgCondState.FAILED;
    }

    //NOTE : State 변경/가짜통지 발생 여지 없음
    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        var curSeaDoubt = GetDoubtState(CampType.SEASIDE);
        var curMouDoubt = GetDoubtState(CampType.MOUNTAIN);
        return _criterion >= curSeaDoubt && _criterion >= curMouDoubt
            ? MgCondState.SUCCESS : MgCondState.FAILED;
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A pending state is resolved from the camps' current doubt states.
        return curCondState == MgCondState.NOT_YET ? ReloadMonthlyGoalProgressState() : curCondState;
    }


    

    private DoubtState GetDoubtState(CampType camp)
    {
        // Any camp other than seaside or mountain logs a message and is treated as SAFE.
        if (camp != CampType.SEASIDE && camp != CampType.MOUNTAIN) { Debug.Log("Not Available CampType for Doubt State"); return DoubtState.SAFE; }


        var viewType = ViewLoader.Instance.CurrentViewType;
        switch (viewType)
        {
            //NOTE : 인게임 LazyCheck
            case ViewType.StageView:
            // On the stage and free-mode result views the live stage statistics are used; any camp
            // other than MOUNTAIN, which here can only be SEASIDE, reads the seaside statistics.
            case ViewType.FM_ResultView: return camp != CampType.MOUNTAIN
                    ? InnManagerOnStage.Instance.CampStat_Sea.CurDoubtState
                    : InnManagerOnStage.Instance.CampStat_Mou.CurDoubtState;

            //NOTE : Monthly Result 화면
            case ViewType.MonthlyResultView: return RecordDataManager.Instance.RecordData.GetCurDoubtState(camp);
            //NOTE : Lobby 체크
            case ViewType.InnLobbyView: return camp != CampType.MOUNTAIN
                    ? LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubtState
                    : LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubtState;

            default:
                // Views without a doubt source log a warning and count as SAFE, which cannot push
                // either camp above the criterion.
                Debug.LogWarning($"GetDoubtState at {viewType}");
                return DoubtState.SAFE;
        }
    }
}
