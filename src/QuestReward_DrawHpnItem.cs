/*
 * Schedules the happening case named by value01 for the next turn. A null case ID returns without
 * leaving Ready.
 */
using UnityEngine;

public class QuestReward_DrawHpnItem : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready) return;

        string caseID = ConvertLowDataToValue(_value01).convertedParam;

        int settedDate = CurTurn + 1;

        if (caseID == null) return;

        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(caseID, settedDate);
        _state = QuestRewardState.Done;
    }

}
