/*
 * Schedules a courier quest for the next turn. Init reads the grade from the first parameter,
 * falls back to S, and stores its number as both the result value and the parameter.
 * ExecuteHpnEffect does nothing in free mode; otherwise it builds the quest key from the current
 * theme, week and grade name.
 */
using UnityEngine;

// Type - CALL_COURIER
// Param1 - 의뢰 등급 (AniseOrderType 이름, 잘못된 값이면 S)
// (사용 예시) CALL_COURIER | S
public class HpnEffect_CallCourier : HappeningEffect
{
    private AniseOrderType _orderType_CB;

    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);

        _needShowValue = true;

        if (System.Enum.TryParse(_param1, out _orderType_CB) == false)
        {
            Debug.Log($"Not Valid Parameter at {_uName}");
            _orderType_CB = AniseOrderType.S;
        }

        _resultValue = (int)_orderType_CB;
        _param1 = _resultValue.ToString();
    }

    public override void ExecuteHpnEffect()
    {
        // 자유 모드에서는 사용하지 못하도록 한다.
        if (StageView.Instance.IsFreeMode)
        {
            Debug.Log($"This HpnEffect Is Only Available On Story Mode");
            return;
        }

        int theme = RecordDataManager.Instance.CurThemeNum;
        int week = RecordDataManager.Instance.CurWeekNum;
        // Example: theme 3, week 7 and grade S give goal_t03s07_courierS1, because D2 pads each
        // number to two digits.
        string qUName_Courier = $"goal_t{theme:D2}s{week:D2}_courier{System.Enum.GetName(typeof(AniseOrderType), _orderType_CB)}1";
        int nextTurn = CurTurnCount + 1;
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(qUName_Courier, nextTurn);
    }
}
