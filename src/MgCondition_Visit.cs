/*
 * Counts visitors reported as CharacterInStage while the stage view is active. Depending on the
 * type, it counts every visitor (VISIT) or only those of RARE grade or above (VISIT_RAREPLUS). The
 * goal succeeds once the count reaches the criterion parsed from the success parameter. Any other
 * condition type leaves the counter and the goal's state unchanged. FinalJudge fails a goal that
 * is still pending at the end.
 */
using UnityEngine;

public class MgCondition_Visit : MgCondition
{
    private string _paramStrForCond = "";

    private int _criterion;
    private int _curVisitorNum;

    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => $"{_curVisitorNum}/{_criterion}";
    public override string CurValue_Stage => $"{_curVisitorNum}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curVisitorNum);
        }
        else
        {
            _curVisitorNum = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        // An unparsable parameter gives a criterion of 0, which makes the first counted visitor
        // succeed.
        int.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curVisitorNum);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            return _refMonGoal.MgCondState;
        }

        if (refObjParam == null)
        {
            return _refMonGoal.MgCondState;
        }

        // Only an exact CharacterInStage is accepted. Other types are logged and ignored.
        if (refObjParam.GetType() != typeof(CharacterInStage))
        {
            Debug.Log("Error - Must Visitor (Monthly Goal)");
            return _refMonGoal.MgCondState;
        }

        CharacterInStage refCharacter = (CharacterInStage)refObjParam;
        switch (_refMonGoal.ConditionType)
        {
            case MgCondType.VISIT:
                _curVisitorNum++;
                break;

            case MgCondType.VISIT_RAREPLUS:
                // Compares the enum's underlying values, so RARE and every grade with a higher
                // value count.
                if (refCharacter.Grade >= CharacterGrade.RARE)
                {
                    _curVisitorNum++;
                }
                break;

            default:
                return _refMonGoal.MgCondState;
        }

        // Example: with a criterion of 5, the fifth counted visitor returns SUCCESS and earlier
        // ones return NOT_YET. A visitor below RARE still gets this threshold result without
        // changing the count.
        if (_criterion > _curVisitorNum)
        {
            return MgCondState.NOT_YET;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Applies the same threshold to a restored count after a load.
        if (_criterion > _curVisitorNum)
        {
            return MgCondState.NOT_YET;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A goal still pending at the end fails, while decided states pass through.
        if (curCondState != MgCondState.NOT_YET)
        {
            return curCondState;
        }

        return MgCondState.FAILED;
    }
}
