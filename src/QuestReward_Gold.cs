/*
 * Adds the parsed value01 amount of gold once, always to the INN camp whatever the target camp is.
 */
using UnityEngine;

public class QuestReward_Gold : QuestReward
{
	public override bool NeedShowValue => true;

    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready) return;

        int amountOfGold = int.Parse(ConvertLowDataToValue(_value01).convertedParam);

        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(amountOfGold, CampType.INN, true);
        
        _state = QuestRewardState.Done;
    }
}
