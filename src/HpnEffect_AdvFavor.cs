using UnityEngine;

// Type - ADV_FAVOR
// Param1 - int (모험가 만족도 증감값)
// (사용 예시) ADV_FAVOR | 2
//  - 해프닝 사건의 대상 모험가(UnitSpawnID)의 만족도를 바꾼다
public class HpnEffect_AdvFavor : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
        _needShowValue = true;

        FixResultInnStatValueOnInit();
    }

    public override void ExecuteHpnEffect()
    {
        Debug.Log($"[HPN] {_parentHpnItem.L10N_ButtonTitle}:{GetType()} 효과 적용하기");

        HappeningCase hpnCase = _parentHpnItem.ParentHpnCase;
        if (hpnCase == null || !hpnCase.IsUnitHpn)
        {
            Debug.Log($"Error - ADV_FAVOR needs a unit happening ({_uName})");
            return;
        }

        CharacterInStage unitCharacter = CharacterManager.Instance.Characters.Find(x => x.SpawnID == hpnCase.UnitSpawnID);
        if (unitCharacter == null)
        {
            Debug.Log("Failed to find character - " + hpnCase.UnitSpawnID);
            return;
        }

        // The score is an sbyte, so the value is clamped into its range first.
        sbyte favorValue = (sbyte)Mathf.Clamp(_resultValue, sbyte.MinValue, sbyte.MaxValue);
        unitCharacter.AddFavorScoreByUniqueAdvHpn(favorValue, hpnCase.UName);
        _isDone = true;
    }
}
