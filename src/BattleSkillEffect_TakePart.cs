using System.Collections.Generic;
using UnityEngine;

// 개요
// parentBattleSkill 로 소환된 NPC 유닛들을 RelatedCamp 편으로 바꾸고,
// BattleManager 의 NPC 리스트 앞에 넣는다.
public class BattleSkillEffect_TakePart : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
        // NPC 를 소환한 유닛들을 찾아내서, TakePart 시켜준다.
        List<CharacterForBattle> findNpcCharacters = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        // 단, 이들 유닛은 NPC가 리스트 앞에 오도록 한다 (턴 우선권 보장 목적)
        for (int i = 0; i < findNpcCharacters.Count; i++)
        {
            // The side is changed before the NPC is moved to the front of the list, and cancel
            // undoes both steps per NPC.
            findNpcCharacters[i].ChangeSideForSupportBySkill(_parentBattleSkill.RelatedCamp);
            BattleManager.Instance.AddBtNpcAtFrontList(findNpcCharacters[i]);
        }
    }

    public override void DetachWhenCanceldReserving()
    {
        // NPC 를 소환한 유닛들을 찾아내서, TakePart 를 취소한다.
        List<CharacterForBattle> findNpcCharacters = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        // 편을 되돌리고, 리스트 앞에서 뺀다.
        for (int i = 0; i < findNpcCharacters.Count; i++)
        {
            // Cancel does not check IsEnabled, unlike Polymorph, so defeated NPCs are also
            // reverted and removed.
            findNpcCharacters[i].CancelChangingSide();

            BattleManager.Instance.RemoveBtNpcAtFrontList(findNpcCharacters[i]);
        }
    }

    public override bool NeedsCreateNPC => true;

    public override (string, int) FindNpcInfoForCreate()
    {
        return (_pickStrParam, _pickIntParam);
    }
}
