/*
 * Grants ability experience. value01, either a literal or resolved through a method, is parsed as
 * the amount. That amount goes to operation, service or food depending on the reward type;
 * ABIL_ALL gives the full amount to each of the three.
 */
using UnityEngine;

public class QuestReward_Abil : QuestReward
{
    public override void ExecuteQuestReward()
	{
        if (_state != QuestRewardState.Ready) return;

        // int.Parse throws on a non-numeric value, which leaves the state at Ready.
        int tempAmountOfExp = int.Parse(ConvertLowDataToValue(_value01).convertedParam);

        switch (_qRewardType)
        {
            case QuestRewardType.ABIL_OPER:
                InnManagerOnStage.Instance.AddAbilityEXP(AbilityType.OPERATION, tempAmountOfExp, true);
                break;
            case QuestRewardType.ABIL_SERV:
                InnManagerOnStage.Instance.AddAbilityEXP(AbilityType.SERVICE, tempAmountOfExp, true);
                break;
            case QuestRewardType.ABIL_FOOD:
                InnManagerOnStage.Instance.AddAbilityEXP(AbilityType.FOOD, tempAmountOfExp, true);
                break;
            case QuestRewardType.ABIL_ALL:
                InnManagerOnStage.Instance.AddAbilityEXP(AbilityType.OPERATION, tempAmountOfExp, true);
                InnManagerOnStage.Instance.AddAbilityEXP(AbilityType.SERVICE, tempAmountOfExp, true);
                InnManagerOnStage.Instance.AddAbilityEXP(AbilityType.FOOD, tempAmountOfExp, true);
                break;
        }

        // Any other reward type adds nothing but still marks the reward Done.
        _state = QuestRewardState.Done;
    }


}
