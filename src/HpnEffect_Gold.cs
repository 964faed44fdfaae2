using UnityEngine;

// Type - GOLD / GOLD_DC
// Param1 - int
//           - int~int
//           - (GOLD_DC) int~int // DC = D.Count. 현장 블랙마켓으로 인한 이전 죽은 모험가 수만큼 범위 값을 더함
// (사용 예시) GOLD | 150
public class HpnEffect_Gold : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);

        _needShowValue = true;

        if (_type == HpnEffectType.GOLD_DC)
        {
            FixResultValueForBlackMarketReg();
        }
        else
        {
            FixResultInnStatValueOnInit();
        }
    }

    public override void ExecuteHpnEffect()
    {
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(_resultValue, _parentHpnItem.CampType, true);
    }

    public override void CheckAndFixParamValueAheadExecute()
    {
        FixResultValueAheadExecute();
    }


    // 현장 블랙마켓 골드는 이전 카운트에 따른 값으로 결정
    private void FixResultValueForBlackMarketReg()
    {
        BlackMarketEventController blackMarketEventCon = InnManagerOnStage.Instance.BlackMarketEventCon;
        // Unlike the doubt effect, both camps' dead counts are summed here.
        int deadAdvsPrevCnt = blackMarketEventCon.PrevDeadAdvsCount_MOU + blackMarketEventCon.PrevDeadAdvsCount_SEA;

        // 블랙마켓 이벤트 10~15
        if (_param1.Contains(DIConstants.SeperatorForScope) == false)
        {
            Debug.Log("Error - Invalid Hpn Effect Value(BlackMarket)");
            return;
        }

        // Rolls the range once per dead visitor, so zero dead gives 0 gold; two dead with 10~15
        // gives between 20 and 30.
        _resultValue = 0;
        for (int i = 0; i < deadAdvsPrevCnt; i++)
        {
            _resultValue += CommonMethods.ConvertScopeStrParamToInt(_param1);
        }
    }
}
