/*
 * Builds the move skill effect named by the first parameter for the inn through the skill creator,
 * passing this effect along; an unknown name does nothing.
 */
using UnityEngine;


// Type - SET_MSE 
// Param1 - moveSkillUName
//           - mouSkill_bd
// (사용 예시) SET_MSE   |  mouSkill_bd


public class HpnEffect_SetMSE : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");

        string MSEffdUName = _param1;
        MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData(MSEffdUName);

        if (mseData == null)
        {
            return;
        }

        SkillCreator.CreateMSEffectForInnByHpn<MoveSkillEffect>(mseData, this);
    }
}
