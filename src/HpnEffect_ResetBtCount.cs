using UnityEngine;

// Type - RESET_BT_COUNT
// Param1 - 없음
// (사용 예시) RESET_BT_COUNT 
public class HpnEffect_ResetBtCount : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");
        // Takes no parameter.
        InnManagerOnStage.Instance.RumorEventCon.ResetTickCountAndUpdateUI();
    }
}
