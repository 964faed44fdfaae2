/*
 * Adds tokens directly through the inn manager, choosing the camp from the effect type: TOKEN_ALL
 * maps to the inn camp type, TOKEN_MOU to mountain and TOKEN_SEA to seaside. Any other type does
 * nothing.
 */
using UnityEngine;

// Type - TOKEN_ALL,  TOKEN_MOU,  TOKEN_SEA
// Param1 
//           - int,
// (사용 예시) TOKEN_ALL | 8,   :  TOKEN_MOU | 3,
public class HpnEffect_Token : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
    }

    public override void ExecuteHpnEffect()
    {
        // The count becomes 0 when the parameter is not a plain integer.
        int.TryParse(_param1, out int effectNum);
        
        CampType campType;
        switch (_type)
        {
            case HpnEffectType.TOKEN_ALL:
                campType = CampType.INN;
                break;
            case HpnEffectType.TOKEN_MOU:
                campType = CampType.MOUNTAIN;
                break;
            case HpnEffectType.TOKEN_SEA:
                campType = CampType.SEASIDE;
                break;
            default:
                return;
        }

        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(effectNum, campType);
    }
}
