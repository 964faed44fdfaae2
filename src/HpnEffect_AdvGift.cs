using UnityEngine;

// Type - ADV_GIFT
// Param1 - int (기억하기 Memento UID)
// (사용 예시) ADV_GIFT | 2011
//  - 모험가에게서 선물(기억하기)을 받아 수집 기록에 남긴다
public class HpnEffect_AdvGift : HappeningEffect
{
    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");

        if (int.TryParse(_param1, out int mementoUid) == false)
        {
            Debug.Log($"Error - Invalid Hpn Effect Value(AdvGift) {_uName}");
            return;
        }

        // A gift already owned is not recorded twice; the record manager checks that.
        RecordDataManager.Instance.TurnOnColMementoFlag(mementoUid);
        _isDone = true;
    }
}
