/*
 * Counts missed events while the stage view is active. The goal stays in success while that count
 * is at or below the number parsed from the success parameter. Events arrive through
 * CheckMonthlyGoalProgressState with a tag string. "Reject" always counts, and "GoAway" counts
 * only for the NOTMISSED_ALL_LESS variant. The count starts at zero, or is restored from the
 * goal's saved sum on load or from the quick-load string. FinalJudge keeps success and turns every
 * other state into failure.
 */
using UnityEngine;

public class MgCondition_NotMissedFbLess : MgCondition
{
    private string _paramStrForCond = "";

    private bool _IsNotMissedAll;
    private int _criterion;
    private int _curMissedNum;

    public override bool IsDirectlySuccess => false;
    public override bool IsDirectlyFailed => true;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => $"{_curMissedNum}/{_criterion}";
    public override string CurValue_Stage => $"{_curMissedNum}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        // Set once at Init. The ALL variant also counts "GoAway" tags, while the other variant
        // ignores them.
        _IsNotMissedAll = _refMonGoal.ConditionType == MgCondType.NOTMISSED_ALL_LESS;

        if (isForLoad)
        {
            // If the saved sum does not parse, the count stays at zero, because TryParse writes 0
            // when it fails.
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curMissedNum);
        }
        else
        {
            _curMissedNum = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        // An unparsable parameter gives a criterion of 0, so the first counted miss fails the
        // goal.
        int.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curMissedNum);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // Outside the stage view nothing is counted, but the threshold check below still runs and
        // returns a fresh state.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            switch (extraStrParam)
            {
                case "Reject":
                    _curMissedNum++;
                    break;
                case "GoAway":
                    if (_IsNotMissedAll == false)
                    {
                        break;
                    }
                    _curMissedNum++;
                    break;
                default:
                    Debug.Log($"Need to extraStrParam For {_refMonGoal.ConditionType}");
                    break;
            }
        }

        // The bound is inclusive. With a criterion of 2, two misses still succeed and the third
        // one fails.
        if (_criterion >= _curMissedNum)
        {
            return MgCondState.SUCCESS;
        }

        return MgCondState.FAILED;
    }


    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Applies the same inclusive test to a restored count, without waiting for a new event.
        if (_criterion >= _curMissedNum)
        {
            return MgCondState.SUCCESS;
        }

        return MgCondState.FAILED;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // Any state other than SUCCESS, including a pending NOT_YET, ends as FAILED.
        if (curCondState == MgCondState.SUCCESS)
        {
            return curCondState;
        }

        return MgCondState.FAILED;
    }
}
