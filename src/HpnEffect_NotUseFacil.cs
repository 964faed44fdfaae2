using UnityEngine;

// Type - NOT_USE_FACIL
//  - 해당 모험가의 할일을 클리어하면서 지정된 시설을 사용하려고 했으면 취소시킴
public class HpnEffect_NotUseFacil : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");

        // A finished effect does not cancel again.
        if (_isDone)
        {
            return;
        }

        // 사용 취소시키는 방식
        InnTileManager.Instance.CancelUsingFacilByVisitor(_parentHpnItem.ParentHpnCase.UnitSpawnID);
    }
}
