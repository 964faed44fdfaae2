/*
 * Reserving the skill places one pending support effect on a skill tile row, and a cancel removes
 * it using the same genID. When a unit enters a tile in the skill-tile lane, _effParam gold is
 * paid to that unit's camp.
 */
using UnityEngine;

public class MoveSkillEffect_PayGold : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        // An empty name means there is no support effect to reserve.
        if (_supFxName == "")
        {
            return;
        }
        SupportEffectData supportData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (supportData == null) { return; }

        // A support effect of the same type already on the tile blocks another one. A null list
        // counts as no effects.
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

    public override void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {
        // Entering a tile in any other lane gives nothing. The gold effect plays on the related
        // skill tile's info tile, not on the unit.
        if (tile.tilePos.lane != DIConstants.LaneNumOfSkillTile)
            return;

        int goldGain = _effParam;

        tile.RelatedSkillTile.RefInfoTile.ShowGoldAcquireEffect();
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(goldGain, targetUnit.Camp, true);
    }
}
