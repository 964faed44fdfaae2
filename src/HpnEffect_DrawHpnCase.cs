/*
 * Queues the happening case named by the first parameter into the drawn table for the turn after
 * the current one.
 */
using UnityEngine;

// Type - DRAW_HPN_CASE 
// Param1 - hpnCaseID
// (사용 예시) DRAW_HPN_CASE | MON_gen_Bomb1
public class HpnEffect_DrawHpnCase : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");


        string hpnCaseUName = _param1;
        int curTurn = CurTurnCount;
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(hpnCaseUName, curTurn + 1);
    }
}
