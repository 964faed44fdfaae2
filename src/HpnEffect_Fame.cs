/*
 * Adds fame to the item's camp. Init marks the value as shown and fixes it through the shared init
 * routine, and ExecuteHpnEffect passes it to the inn manager.
 */
using UnityEngine;

// Type - FAME / FAME_DC_CAMP
// Param1 - (SEC=<bal_fame>) <<   SEC = Set ExtraCampInvestment(InvestmentValue) // 해당 캠프 투자도 증가
public class HpnEffect_Fame : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
        _needShowValue = true;

        FixResultInnStatValueOnInit();
    }

    public override void ExecuteHpnEffect()
    {
        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(_resultValue, _parentHpnItem.CampType);
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }
}
