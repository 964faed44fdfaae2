/*
 * A happening effect that adds ability experience to the inn. Init sets _needShowValue and calls
 * the base class's FixResultInnStatValueOnInit. ExecuteHpnEffect chooses the ability from the
 * effect type, adds _resultValue through InnManagerOnStage.AddAbilityEXP and then marks the effect
 * done. CheckAndFixParamValueAheadExecute hands off to the base class's
 * FixResultValueAheadExecute.
 */
using UnityEngine;

// Type - ABILEXP_OPER / ABILEXP_SERV / ABILEXP_FOOD
// Param1 - int
//           - int~int
// (사용 예시) ABILEXP_SERV | 20
public class HpnEffect_AbilExp : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
        _needShowValue = true;

        FixResultInnStatValueOnInit();
    }

    public override void ExecuteHpnEffect()
    {
        AbilityType abilType;
        switch (_type)
        {
            case HpnEffectType.ABILEXP_OPER:
                abilType = AbilityType.OPERATION;
                break;
            case HpnEffectType.ABILEXP_SERV:
                abilType = AbilityType.SERVICE;
                break;
            case HpnEffectType.ABILEXP_FOOD:
                abilType = AbilityType.FOOD;
                break;
            default:
                // Any other effect type logs and returns without adding experience, so _isDone
                // stays unset.
                Debug.Log($"Error - Invalid Hpn Effect Type(AbilExp) {_type}");
                return;
        }

        InnManagerOnStage.Instance.AddAbilityEXP(abilType, _resultValue, true);
        // _isDone is set only after the experience has been added.
        _isDone = true;
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }
}
