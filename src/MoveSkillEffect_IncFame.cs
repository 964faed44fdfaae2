/*
 * When a unit enters a tile, adds _effParam fame to that unit's camp and plays the unit's fame
 * effect. Immune units are skipped, and the reservation and path hooks do nothing.
 */
using UnityEngine;

public class MoveSkillEffect_IncFame : MoveSkillEffect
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
        int increaseVal = _effParam;

        targetUnit.AnimationController.ShowFameAcquireEffect(targetUnit.Camp);
        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(increaseVal, targetUnit.Camp);
    }
}
