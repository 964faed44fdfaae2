/*
 * Counts successful quests of the VISIT_GROUP condition type while the stage view is active. The
 * goal succeeds once the count reaches the criterion parsed from the success parameter. A single
 * failed quest of that type fails the goal immediately. FinalJudge turns a still-pending NOT_YET
 * into SUCCESS, so the goal passes at the end unless it has already been decided.
 */
using UnityEngine;

public class MgCondition_QuestGroupAll : MgCondition
{
    private string _paramStrForCond = "";

    private int _criterion;
    private int _curClearCount;

    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => true;
    public override string ParamStrForCond => _paramStrForCond;
    /// <summary>
    /// No progress text is shown for this goal. The clear count is exposed only through
    /// CurValue_Stage.
    /// </summary>
    public override string RefStrForProgressInfo => "";
    public override string CurValue_Stage => $"{_curClearCount}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curClearCount);
        }
        else
        {
            _curClearCount = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        // An unparsable criterion becomes 0, so the first counted success returns SUCCESS.
        int.TryParse(_orgParam_success, out _criterion);
        _paramStrForCond = _orgParam_success;
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curClearCount);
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

        if (refObjParam.GetType() != typeof(Quest))
        {
            return _refMonGoal.MgCondState;
        }

        Quest refQuest = (Quest)refObjParam;
        // Only quests whose condition type is VISIT_GROUP are considered. All others leave the
        // stored state as it is.
        if (refQuest.ConditionType != QConditionType.VISIT_GROUP)
        {
            return _refMonGoal.MgCondState;
        }

        switch (refQuest.QDoneType)
        {
            // One failure returns FAILED, no matter how many quests have already been cleared.
            case QuestDoneType.FAILED:
                return MgCondState.FAILED;

            case QuestDoneType.SUCCESS:
                _curClearCount++;
                break;
            default:
                // Quests that are not yet done keep the stored state and are not counted.
                return _refMonGoal.MgCondState;
        }

        // Example: with a criterion of 3, the third success gives 3 <= 3 and returns SUCCESS,
        // while the first two return NOT_YET.
        MgCondState retState = (_criterion <= _curClearCount) ? MgCondState.SUCCESS : MgCondState.NOT_YET;
        // 개발테스트 ----------------------------------------
        Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) {_refMonGoal.L10N_Desc}: {_curClearCount} / {_criterion} [{retState}]");

        return retState;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Returns the stored state, because this goal keeps no threshold that could be recomputed
        // after a reload.
        return _refMonGoal.MgCondState;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // 개발테스트 ------------------------------------------------
        Debug.Log($"@@ [Mg-Check] ({_refMonGoal.UID}) 목표 개수 입력 수정 필요 / 현재 테이블 값: {_criterion} / 실제 달성 값: {_curClearCount}");

        // Decided states pass through, and a pending NOT_YET is treated as achieved.
        if (curCondState != MgCondState.NOT_YET)
        {
            return curCondState;
        }

        return MgCondState.SUCCESS;
    }
}
