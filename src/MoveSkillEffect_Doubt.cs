/*
 * Changes the camp's doubt score by chance. The change comes either when a unit enters a tile or,
 * for start-only effects, for robbery-marked units in the close row. The two entry points split on
 * _occurTileType, so an effect fires through only one of them. Both paths end in
 * AddDoubtValueForMseDoubt.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveSkillEffect_Doubt : MoveSkillEffect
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
        // Immune units are skipped before any roll is made.
        if(targetUnit.HasImmune)
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }
        if (_occurTileType == MSE_OccurTileType.ONLY_START)
        {
            Debug.Log("Ignore by OnlyStartTileType");
            return;
        }

        AddDoubtValueForMseDoubt(targetUnit);
    }

    public override void OccurOnStartTileForOnlyStartType(SkillTile targetRow)
    {
        if (_occurTileType != MSE_OccurTileType.ONLY_START)
        {
            Debug.Log("Ignore by Not OnlyStartTileType");
            return;
        }

        // Only units in the row that carry a U_ROBBERIED mark are affected, whichever effect
        // placed that mark.
        List<CharacterInStage> tileRow = CharacterManager.Instance.CharactersInRow(targetRow.Camp, targetRow.CloseTileRow);
        foreach(CharacterInStage each in tileRow)
        {
            bool robberyMarking = each.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ROBBERIED);
            if(robberyMarking)
            {
                AddDoubtValueForMseDoubt(each);
            }
        }
    }

    private void AddDoubtValueForMseDoubt(CharacterInStage targetUnit)
    {
        // DEC_DOUBT lowers doubt by 1; any other effect type raises it by 2. _effParam is the
        // percent chance: 30 applies the change on rolls 0-29, 0 or less never applies it, and 100
        // or more always does.
        int doubtDelta = _effectType == MSkillEffectType.DEC_DOUBT ? -1 : 2;
        int chancePercent = _effParam;

        bool run = UnityEngine.Random.Range(0, 100) < chancePercent ? true : false;
        if (run == true)
        {
            InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(doubtDelta, targetUnit.Camp, true);
        }
    }
}
