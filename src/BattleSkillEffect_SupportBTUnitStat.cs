using UnityEngine;

// 개요 
// 예약되면 pick 타입으로 고른 대상들에게 파라미터의 내용을 적용시킨다.
// MakeGenID 해서 AddSupEffect 에게 넘겨줌으로써, 같은 Attach 로 생성된 Effect들은 같은 키를 갖도록 한다 ( 서포트 효과 겹침 판정에 관여)
public class BattleSkillEffect_SupportBTUnitStat : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
        var findSupportTargetList = PickBTCharactersByPickType();

        // Only a null list is rejected here; an empty list still moves the state to Ready.
        if (findSupportTargetList == null)
        {
            Debug.LogError("Error - No Targets");
            return;
        }

        var findData = TableDataManager.Instance.FindSupportEffectData(_supFxName);

        if (findData == null)
        {
            Debug.LogError("Error - Support Effect Not Exist");
            return;
        }

        // 서포트 이펙트의 키를 붙이자. 어떤 서포트 효과가 들어옴으로써 겹치는지 판정에 쓰임.
        string genID = MakeGenID();
        // CharacterForBattle 에 AddSupEffect 을 호출
        foreach (var target in findSupportTargetList)
        {
            target.AddSupEffect(findData, genID, _supEffParam);
        }

        _state = BSE_State.Ready;
    }

    public override void DetachWhenCanceldReserving()
    {
        // 저장한 Targets들에 Remove를 날리자.
        var tgts = _parentBattleSkill.Targets;
        if (tgts is null)
        {
            Debug.LogError("Error - No Targets");
            return;
        }

        foreach (var tgt in tgts)
        {
            tgt.RemoveSupEffect(_supFxName, this);
        }

        _state = BSE_State.Normal;
    }
}
