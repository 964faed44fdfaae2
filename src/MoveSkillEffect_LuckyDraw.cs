/*
 * When a unit enters a tile, this effect makes one roll that lowers doubt, raises fame or grants
 * gold for that unit's camp. It applies only when the parent skill is in group 4, and the roll
 * bands depend on skill level. Immune units, start-only effects and other skill groups are
 * filtered out before the roll.
 */
using UnityEngine;

public class MoveSkillEffect_LuckyDraw : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
    }

    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
    }

    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
    }

    public override void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {
        if (targetUnit.HasImmune)
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }
        if (_occurTileType == MSE_OccurTileType.ONLY_START)
        {
            Debug.Log("Ignore by OnlyStartTileType");
            return;
        }

        if(this._parentMoveSkill.GroupID != 4)
        {
            Debug.Log("Available Only LuckyWheel");
            return;
        }

        // 의심점수 감소, *명성 증가, -골드 ※ LV 별로 확률 분배해서
        int OnlyDoubtStart = 0;
        int OnlyFameEnd = 1;
        int OnlyGoldEnd = 2;

        // Each row holds cumulative upper bounds for doubt, fame and gold. Row 1 maps a roll under
        // 2 to doubt, 2-14 to fame, 15-49 to gold, and 50 or more to nothing.
        int[,] table =
        {
            { 0,  0,  0,  0},
            { 2, 15, 50, 100},
            { 5, 25, 70, 100}
        };

        // Level N reads row N-1, so the level has to be between 1 and 3 for the index to fit the
        // table.
        int levelIdx = _parentMoveSkill.Level - 1;

        int prop = UnityEngine.Random.Range(0, 100);

        if(prop < table[levelIdx, OnlyDoubtStart])
        {
            AddDoubtValueForMseLuckyDraw(targetUnit);
        }
        else if(prop < table[levelIdx, OnlyFameEnd])
        {
            AddFameValueForMseLuckyDraw(tile, targetUnit);
        }
        else if (prop < table[levelIdx, OnlyGoldEnd])
        {
            AddGoldForMseLuckyDraw(tile, targetUnit);
        }
    }

    private void AddDoubtValueForMseLuckyDraw(CharacterInStage targetUnit)
    {
        // 25% chance of -2 doubt, otherwise -1.
        int decDoubt = UnityEngine.Random.Range(0, 100) < 25 ? -2 : -1;

        InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(decDoubt, targetUnit.Camp, true);
    }
    private void AddFameValueForMseLuckyDraw(Tile tile, CharacterInStage targetUnit)
    {
        // 25% chance of 2 fame, otherwise 1.
        int incFame = UnityEngine.Random.Range(0, 100) < 25 ? 2 : 1;
        targetUnit.AnimationController.ShowFameAcquireEffect(targetUnit.Camp);
        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(incFame, targetUnit.Camp);
    }
    private void AddGoldForMseLuckyDraw(Tile tile, CharacterInStage targetUnit)
    {
        // Integer range, so this gives 1-3 gold.
        int GainsAdded = UnityEngine.Random.Range(1, 4);
        targetUnit.AnimationController.ShowGoldAcquireEffect(false);
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(GainsAdded, targetUnit.Camp, true);
    }
}
