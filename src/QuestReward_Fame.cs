/*
 * Adds the parsed value01 amount of fame to the target camp once, with the amount shown in the UI.
 */
using UnityEngine;

public class QuestReward_Fame : QuestReward
{
	public override bool NeedShowValue => true;

    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready) return;

        int amountOfFame = int.Parse(ConvertLowDataToValue(_value01).convertedParam);

        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(amountOfFame, _targetCamp);
        
		_state = QuestRewardState.Done;
    }
}
