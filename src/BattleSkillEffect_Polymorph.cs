using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 개요
// parentBattleSkill의 RelatedCamp 기준으로 전투력이 높은 순서대로 유닛 N기를 골라서
// 해당 유닛으로부터 모습과 스킬을 받아 변화한다
public class BattleSkillEffect_Polymorph : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
        // Units are ranked by current combat power, highest first, among enabled units of the
        // related camp.
        List<CharacterForBattle> sorted = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == _parentBattleSkill.RelatedCamp && x.IsEnabled).OrderByDescending(x => x.CurCombatPower).ToList();

        List<CharacterForBattle> polyMorphUnits = new List<CharacterForBattle>();

        // iMax caps the pick count by the number of enabled units in the camp, so with a pick
        // count of 3 and only 2 such units, just 2 are transformed.
        var iMax = Mathf.Min(_pickIntParam, sorted.Count);
        for (int i = 0; i < iMax; i++)
        {
            polyMorphUnits.Add(sorted[i]);
        }

        // NPC 를 소환한 유닛들을 찾아내서, 변환을 건다.
        List<CharacterForBattle> findNpcCharacters = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        // This loop also indexes findNpcCharacters up to iMax, so it relies on at least iMax
        // summoned NPCs existing for this skill, in the same order as the sorted picks.
        for (int i = 0; i < iMax; i++)
        {
            // polyMorphUnits[i] 와 findNpcCharacters[i] 가 1:1 로 매칭되는 생성시에 정렬이 되어있는 리스트이므로
            // 이 순서대로 변환을 걸자.
            findNpcCharacters[i].ApplyPolymorph(polyMorphUnits[i]);
        }
    }

    public override void DetachWhenCanceldReserving()
    {
        // NPC 를 소환한 유닛들을 찾아내서, 변환을 취소한다.
        List<CharacterForBattle> findNpcCharacters = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        // Cancel goes over every NPC summoned by this skill, not just the iMax that were
        // transformed.
        for (int i = 0; i < findNpcCharacters.Count; i++)
        {
            if(findNpcCharacters[i].IsEnabled) // 적군이 소환 했었더라도 플레이어가 반대로 죽일 수 도 있는데, 그런경우는 무시
                findNpcCharacters[i].CancelApplyPolymorph(false);
        }
    }

    public override bool NeedsCreateNPC => true;

    /// <summary>
    /// The string and count parameters tell the caller which NPC to create and how many.
    /// </summary>
    public override (string, int) FindNpcInfoForCreate()
    {
        return (_pickStrParam, _pickIntParam);
    }
}
