/*
 * Accumulates a staff usage amount while the stage view is active. Each event passes a WorkerType
 * together with the amount as a numeric string, and only staff worker types are counted. The goal
 * succeeds as soon as the running total reaches the criterion parsed from the success parameter.
 * FinalJudge fails any goal that is still pending at the end.
 */
using UnityEngine;

public class MgCondition_StaffCount : MgCondition
{
    private string _paramStrForCond = "";

    private int _criterion;
    private int _curUsedCount;

    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => $"{_curUsedCount}/{_criterion}";
    public override string CurValue_Stage => $"{_curUsedCount}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curUsedCount);
        }
        else
        {
            _curUsedCount = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        _paramStrForCond = _orgParam_success;
        // An unparsable parameter gives a criterion of 0, so the first accepted event already
        // succeeds.
        int.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curUsedCount);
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

        // The boxed enum must be exactly WorkerType. The amount comes from extraStrParam, not from
        // the object.
        if (refObjParam.GetType() == typeof(WorkerType))
        {
            WorkerType tempWorkerType = (WorkerType)refObjParam;
            bool isValidNum = int.TryParse(extraStrParam, out int tempUsedCount);
            // A non-staff worker or a non-numeric amount leaves both the total and the goal's
            // state unchanged.
            if (CommonMethods.IsStaffWorker(tempWorkerType) == false || isValidNum == false)
            {
                return _refMonGoal.MgCondState;
            }
            // Amounts are added as given, so a negative number lowers the total. Example: a total
            // of 4 plus "3" gives 7.
            _curUsedCount += tempUsedCount;
        }
        else
        {
            return _refMonGoal.MgCondState;
        }

        // Reaching the criterion is enough. With a criterion of 10, a total of exactly 10 returns
        // SUCCESS.
        MgCondState retState = (_criterion <= _curUsedCount) ? MgCondState.SUCCESS : MgCondState.NOT_YET;
        // 개발테스트 ----------------------------------------
        Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curUsedCount} / {_criterion} [{retState}]");
        return retState;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Runs the same test on the restored total, with no new event needed after a load.
        MgCondState retState = (_criterion <= _curUsedCount) ? MgCondState.SUCCESS : MgCondState.NOT_YET;
        // 개발테스트 ----------------------------------------
        Debug.Log($"@@ [Mg-Relaod] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curUsedCount} / {_criterion} [{retState}]");
        return retState;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // Only a pending NOT_YET is converted, and it becomes FAILED. Decided states pass through.
        if (curCondState != MgCondState.NOT_YET)
        {
            return curCondState;
        }

        return MgCondState.FAILED;
    }
}
