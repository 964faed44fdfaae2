/// <summary>
/// Goal without parameters: a check returns SUCCESS on the monthly result view and the goal's
/// stored state anywhere else, and final judgement returns SUCCESS whatever state it receives.
/// SetCriterionInfos and ReInitByQuickLoad do nothing, so the success string loaded by the base
/// class is never read, and no progress is kept between loads.
/// </summary>
public class MgCondition_ClearChap : MgCondition
{
    private string _paramStrForCond = "";




    public override bool IsDirectlySuccess { get { return false; } }
    public override bool IsDirectlyFailed { get { return false; } }
    public override string ParamStrForCond { get { return _paramStrForCond; } }






    //NOTE : Clear chapter는 params가 없기 때문에, Success/Fail 값(param)만 확인해서만 사용


    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
    }




    //저장된 값이 없어서, success/failed에 대해서만 체크
    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.MonthlyResultView)
            return MgCondState.SUCCESS;

        return _refMonGoal.MgCondState;
    }

    //NOTE : State 변경/가짜통지 발생 여지 없음
    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        return _refMonGoal.MgCondState;
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        return MgCondState.SUCCESS;
    }
}
