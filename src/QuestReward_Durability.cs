/*
 * Restores portal HP by the parsed value01 amount once, then marks the reward Done.
 */
using UnityEngine;

public class QuestReward_Durability : QuestReward
{

	public override void ExecuteQuestReward()
	{
        if (_state != QuestRewardState.Ready) return;

        int amountOfRecHp = int.Parse(ConvertLowDataToValue(_value01).convertedParam);

        InnManagerOnStage.Instance.AddPortalHP(amountOfRecHp, true);
        
        _state = QuestRewardState.Done;
    }
}
