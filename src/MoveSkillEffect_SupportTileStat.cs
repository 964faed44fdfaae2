/*
 * Reserving the skill places a support effect on a skill tile row, once per support type. A cancel
 * removes it using the genID built from the parent skill and tile ID. The class adds no path,
 * tile-entry or move-phase behaviour of its own.
 */
using UnityEngine;

public class MoveSkillEffect_SupportTileStat : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (_supFxName == "")
        {
            return;
        }
        SupportEffectData supportData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (supportData == null) { return; }

        // An existing support effect of the same type blocks the attach, whatever its source.
        bool supPresence = targetRow.SupFXsOnTile?.Exists(x => x.SupType == supportData.supportType) ?? false;
        if (supPresence == true)
        {
            // 발동대기 서포트는 한번만 지정된다.
            return;
        }

        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        int supDuration = CalculateDuration();
        targetRow.AttachSupportEffectToSkillTile(supportData, genID, supDuration, _supParam);
    }

    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        targetRow.DetachSupportEffectAtSkillTile(genID);
    }

    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
    }

}
