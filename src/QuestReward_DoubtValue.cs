/*
 * Adds the parsed value01 amount of doubt to the target camp once, with the value shown in the UI.
 */
using UnityEngine;

public class QuestReward_DoubtValue : QuestReward
{
    public override bool NeedShowValue => true;

    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready) return;

        int amountOfDoubt = int.Parse(ConvertLowDataToValue(_value01).convertedParam);
        InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(amountOfDoubt, _targetCamp, true);

        _state = QuestRewardState.Done;
    }
}
