/*
 * Counts the times a stage reaches no vacancy and compares the count with a target from the
 * success parameter. FULLBOOKING_SAME needs both camps full; every other type needs only the
 * arriving visitor's camp full. Each qualifying stage-view check adds one, checks report SUCCESS
 * once the target is reached, and anything still NOT_YET at final judgement becomes FAILED.
 */
using System;

public class MgCondition_FullBooking : MgCondition
{
    private bool _isForSame;
    private int _criterion;
    private int _curFbCount;
    private string _paramStrForCond = "";

    


    public override bool IsDirectlySuccess { get { return true; } } //NOTE : For Stage에서만 조건 달성 시 알림 연출할 수 있도록
    public override bool IsDirectlyFailed { get { return false; } }

    public override string ParamStrForCond { get { return _paramStrForCond; } }
    public override string RefStrForProgressInfo { get { return $"{_curFbCount}/{_criterion}"; } }


    public override string CurValue_Stage { get { return $"{_curFbCount}"; } }



    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
        // Read after base.Init, which has already stored the goal in _refMonGoal.
        _isForSame = _refMonGoal.ConditionType == MgCondType.FULLBOOKING_SAME;
        if (isForLoad)
            Int32.TryParse(refMonGoal.CurValueForCheck_Sum, out _curFbCount);
        else
            _curFbCount = 0;
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        Int32.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        Int32.TryParse(savedValueForQuickLoad, out _curFbCount);
    }




    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // Counts only on the stage view and only for a qualifying visitor; every other call just
        // reports the current count.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && CheckCountableOnStage(refObjParam))
        {
            _curFbCount++;
        }

        // With criterion 3, a count of 2 gives NOT_YET and 3 gives SUCCESS.
        return _criterion > _curFbCount ? MgCondState.NOT_YET : MgCondState.SUCCESS;
    }

    private bool CheckCountableOnStage(object refObjParam)
    {
        if (refObjParam == null) { return false; }
        // An exact type match is required, so derived types and other objects are not counted.
        if (refObjParam.GetType() != typeof(CharacterInStage)) { return false; } //NOTE : Prefab이 다르므로 확인용
        var visitor = (CharacterInStage)refObjParam;

        if (!_isForSame)
            return IsNoVacancy_OneSide(visitor);
        else
            return IsNoVacancy_BothSide();
    }
    private bool IsNoVacancy_OneSide(CharacterInStage visitor)
    {
        //NOTE : 딱 1명 남은 상황만 체크하던 것을, 모두 찬 상태로 변경
        return InnManagerOnStage.Instance.IsNoVacancy_All(visitor.Camp);
    }
    private bool IsNoVacancy_BothSide()
    {
        //NOTE : 딱 1명 남은 상황만 체크하던 것을, 모두 찬 상태로 변경
        if (!InnManagerOnStage.Instance.IsNoVacancy_All(CampType.MOUNTAIN)) { return false; }
        return InnManagerOnStage.Instance.IsNoVacancy_All(CampType.SEASIDE);
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        return _criterion > _curFbCount ? MgCondState.NOT_YET : MgCondState.SUCCESS; //NOTE : Quickload 직후 - 보류
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A target not reached by final judgement counts as failed.
        return curCondState == MgCondState.NOT_YET ? MgCondState.FAILED : curCondState;
    }
}
