using UnityEngine;

// Type - CANCEL_REG_HPN
// Param1 - regHpnID
public class HpnEffect_CancelRegHpn : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");

        // A non-numeric param parses to 0, which matches no case and does nothing.
        int regTypeNum;
        int.TryParse(_param1, out regTypeNum);

        switch (regTypeNum)
        {
            case 1:
                // 현재 주간사건은 지우면 안됌. 기획 요청
                break;

            // Only the regular local event is reset; type 1 is left alone on purpose.
            case 2:
                // 정기 현장사건에 대해서만 리롤이 가능하도록 했으니 일단 이것만 처리하자.
                InnManagerOnStage.Instance.LocalEventCon.ResetParamForLocalEveltRegular();
                break;
        }
    }
}
