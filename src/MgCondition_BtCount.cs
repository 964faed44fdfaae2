/*
 * Counts battles fought during a stage and compares the count with a limit. BT_LESS allows at most
 * the criterion; BT_MORE needs at least the criterion; any other type stays NOT_YET. The type
 * decides which early notice applies: BT_LESS can only fail early, the others can only succeed
 * early. Final judgement settles a pending state in the matching direction.
 */
using System;

public class MgCondition_BtCount : MgCondition
{
    private int _criterion;
    private int _curBtCount;
    private string _paramStrForCond = "";
    

    private bool _isDirectlySuccess;
    private bool _isDirectlFailed;


    //NOTE : For Stage에서만 조건 달성 시 알림 연출할 수 있도록
    public override bool IsDirectlySuccess
    {
        get { return _isDirectlySuccess; }
    }
    //NOTE : For Stage
    public override bool IsDirectlyFailed
    {
        get { return _isDirectlFailed; }
    }



    public override string ParamStrForCond
    {
        get { return _paramStrForCond; }
    }
    public override string RefStrForProgressInfo
    {
        get { return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT"), _curBtCount); }
    }

    public override string CurValue_Stage { get { return $"{_curBtCount}"; } }
    

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
        if (isForLoad)
            Int32.TryParse(refMonGoal.CurValueForCheck_Sum, out _curBtCount);
        else
            _curBtCount = 0;
    }
    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        Int32.TryParse(_orgParam_success, out _criterion);
        // BT_LESS can only be broken by a later battle, so it is flagged as failing early; every
        // other type is flagged as succeeding early.
        _isDirectlySuccess = refMonGoal.ConditionType != MgCondType.BT_LESS;
        _isDirectlFailed = refMonGoal.ConditionType == MgCondType.BT_LESS;
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        Int32.TryParse(savedValueForQuickLoad, out _curBtCount);
    }


    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            // Counts only while a battle is in progress on the stage view; in other views the
            // count is only re-evaluated.
            if (CharacterManager.Instance.BeInBattle)
                _curBtCount++; //NOTE : 전투에 난입하여 Interrupter가 될 경우에도 증가
        }

        if (_refMonGoal.ConditionType == MgCondType.BT_LESS)
            return _curBtCount > _criterion ? MgCondState.FAILED : MgCondState.SUCCESS;
        else if (_refMonGoal.ConditionType == MgCondType.BT_MORE)
            return _curBtCount < _criterion ? MgCondState.FAILED : MgCondState.SUCCESS;
        else
            return MgCondState.NOT_YET;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        if (_refMonGoal.ConditionType == MgCondType.BT_LESS)
            return _curBtCount > _criterion ? MgCondState.FAILED : MgCondState.NOT_YET;
        else if (_refMonGoal.ConditionType == MgCondType.BT_MORE)
            return _curBtCount < _criterion ? MgCondState.NOT_YET : MgCondState.SUCCESS;
        else
            return MgCondState.NOT_YET;
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A pending BT_LESS ends as SUCCESS, since the limit was never exceeded; a pending other
        // type ends as FAILED, since the count was never reached.
        if (_isDirectlFailed && curCondState == MgCondState.NOT_YET)
            return MgCondState.SUCCESS;
        if (_isDirectlySuccess && curCondState == MgCondState.NOT_YET)
            return MgCondState.FAILED;

        return curCondState;
    }
}
