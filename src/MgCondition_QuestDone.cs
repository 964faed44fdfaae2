/*
 * Tracks completion of a fixed set of quests whose UIDs are split from the success parameter.
 * While the stage view is active, each listed quest that reaches a done state either advances the
 * counter or fails the goal at once. Which outcome counts depends on whether the goal asks for the
 * quests to succeed or to fail. The goal succeeds when the counter reaches the number of listed
 * UIDs. The displayed title is localized from the first listed quest's table data.
 */
using System;

public class MgCondition_QuestDone : MgCondition
{
    private int[] _questUIDs;

    private int _curCount;
    private string _strKey = "";

    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => true;
    public override string ParamStrForCond => Localization.Get(_strKey, true);
    /// <summary>
    /// Progress text such as "1/3" appears only when more than one quest is listed. A single-quest
    /// goal shows an empty string.
    /// </summary>
    public override string RefStrForProgressInfo => (_questUIDs.Length > 1) ? $"{CurValue_Stage}/{_questUIDs.Length}" : "";
    public override string CurValue_Stage => $"{_curCount}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curCount);
        }
        else
        {
            _curCount = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        var split = _orgParam_success.Split(DIConstants.SeparatorChar);
        _questUIDs = new int[split.Length];
        for (int i = 0; i < split.Length; i++)
        {
            // int.Parse throws on a non-numeric entry, so a malformed parameter stops here instead
            // of yielding 0.
            _questUIDs[i] = int.Parse(split[i]);
        }

        // Only the first UID supplies the title key. A missing table entry leaves the key empty.
        var findData = TableDataManager.Instance.FindQuestData(_questUIDs[0]);
        _strKey = findData?.strTitle ?? "";
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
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

        // This is an exact type match, so subclasses of Quest are also passed over.
        if (refObjParam.GetType() != typeof(Quest))
        {
            return _refMonGoal.MgCondState;
        }

        Quest refQuest = (Quest)refObjParam;
        // Quests outside the configured UID list leave both the counter and the goal's state
        // unchanged.
        if (!Array.Exists(_questUIDs, x => x == refQuest.UID))
        {
            return _refMonGoal.MgCondState;
        }

        // Quests that have not yet ended in success or failure leave the goal as it is.
        if (refQuest.QDoneType != QuestDoneType.SUCCESS && refQuest.QDoneType != QuestDoneType.FAILED)
        {
            return _refMonGoal.MgCondState;
        }

        MgCondState retState;
        switch (_refMonGoal.ConditionType)
        {
            case MgCondType.QUEST_SUCCESS:
                // Example with three listed UIDs: the third success makes the count 3 and returns
                // SUCCESS. Any listed quest that ends the other way returns FAILED, whatever the
                // count is.
                if (refQuest.QDoneType == QuestDoneType.SUCCESS)
                {
                    _curCount++;
                    retState = (_curCount >= _questUIDs.Length) ? MgCondState.SUCCESS : MgCondState.NOT_YET;
                }
                else
                {
                    retState = MgCondState.FAILED;
                }
                break;

            case MgCondType.QUEST_FAILED:
                if (refQuest.QDoneType == QuestDoneType.FAILED)
                {
                    _curCount++;
                    retState = (_curCount >= _questUIDs.Length) ? MgCondState.SUCCESS : MgCondState.NOT_YET;
                }
                else
                {
                    retState = MgCondState.FAILED;
                }
                break;
            default:
                // Other condition types report NOT_YET without touching the counter.
                return MgCondState.NOT_YET;
        }
        return retState;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        return _refMonGoal.MgCondState;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A pending result falls back to the state the goal already holds. Decided states pass
        // through as they are.
        if (curCondState == MgCondState.NOT_YET)
        {
            return ReloadMonthlyGoalProgressState();
        }

        return curCondState;
    }
}
