/// <summary>
/// Counts successfully finished non-essential quests reported while the stage view is active, and
/// succeeds once the count reaches the criterion parsed from the success parameter. The count
/// starts at zero, or is restored from the goal's saved sum on load or from the quick-load string.
/// A goal that is still pending at the final judgement fails.
/// </summary>
public class MgCondition_SubQueMore : MgCondition
{
    private string _paramStrForCond = "";

    private int _criterion;
    private int _lastClearCount;
    private int _curClearCount;

    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => $"{_curClearCount}/{_criterion}";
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
        _paramStrForCond = _orgParam_success;
        // An unparsable parameter gives a criterion of 0, so every evaluation returns SUCCESS.
        int.TryParse(_orgParam_success, out _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curClearCount);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // Outside the stage view the count is left alone. The threshold below still returns
        // NOT_YET or SUCCESS, not the goal's stored state.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
        {
            if (CheckCountableOnStage(refObjParam))
            {
                _curClearCount++;
            }
        }

        // Example: with a criterion of 3, two clears return NOT_YET and the third returns SUCCESS.
        if (_criterion > _curClearCount)
        {
            return MgCondState.NOT_YET;
        }

        return MgCondState.SUCCESS;
    }

    /// <summary>
    /// Counts a quest only when it is exactly a Quest, is not essential, and is done with SUCCESS.
    /// Null and other types are rejected.
    /// </summary>
    private bool CheckCountableOnStage(object refObjParam)
    {
        if (refObjParam == null)
        {
            return false;
        }

        if (refObjParam.GetType() != typeof(Quest))
        {
            return false;
        }

        Quest refQuest = (Quest)refObjParam;
        if (refQuest.IsEssential || refQuest.QDoneType != QuestDoneType.SUCCESS)
        {
            return false;
        }

        return true;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Applies the same threshold to a restored count after a load, without any new event.
        if (_criterion > _curClearCount)
        {
            return MgCondState.NOT_YET;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A goal still pending at the end never reached the criterion, so it fails.
        if (curCondState != MgCondState.NOT_YET)
        {
            return curCondState;
        }

        return MgCondState.FAILED;
    }
}
