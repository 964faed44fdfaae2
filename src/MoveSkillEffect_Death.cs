/*
 * Subclass whose three required hooks are empty, so it keeps only the base class's default
 * behaviour.
 */
using UnityEngine;

public class MoveSkillEffect_Death : MoveSkillEffect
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
}
