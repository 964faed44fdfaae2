/*
 * Gives units a support effect from a move skill tile while paths are found, and takes it off when
 * paths are reverted or recalculated. Reservation attaches nothing. AttachWhileFindPathAtUnit runs
 * a chain of unit and skill checks, then attaches the table entry named by _supFxName under an ID
 * built from the parent skill and the tile. Both detach paths rebuild that ID and remove by it,
 * and the recalculation sweep reuses the per-unit detach. AttachWhenCharSpawn attaches the same
 * effect when a unit spawns, keyed by a given name in place of a tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveSkillEffect_SupportUnitStat : MoveSkillEffect
{
    // 보조 상태-Unit
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        // Unit 보조상태가 스킬 예약시점에 바로 부여되어서는 안됨.
        // 스킬이 발동하거나 관련된 유닛이 타일에 넘어왔을 때 부여되어야 함!
        return;
    }
    /// <summary>
    /// Left empty because reservation attaches nothing, so there is nothing to undo.
    /// </summary>
    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
    }
    /// <summary>
    /// Attaches only when every filter passes: a non-null unit, the WANT_ENTER pick rule, no
    /// U_IMMUNE effect on the unit, the signboard exemption, the per-skill rules below, and a
    /// non-empty effect name that is found in the table.
    /// </summary>
    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if (targetUnit == null)
        {
            return;
        }
        if ((_pickUnitType == MSE_PickUnitType.WANT_ENTER) && (targetUnit.WantToEnter == false))
        {
            return;
        }
        bool isImmune = targetUnit.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_IMMUNE);
        if (isImmune == true)
        {
            return;
        }

        // Units with the WANNA_BUY_AE stay type ignore skills of the M_I_SIGNBOARD group.
        if (targetUnit.NoStayType == NoStayType.WANNA_BUY_AE && targetRow.RefSkillOnTile.GroupID == (int)SkillGroup.M_I_SIGNBOARD)
        {
            Debug.Log("Ignore by SupFX-WannaBuyAE for Signboard");
            return;
        }

        if (targetRow.RefSkillOnTile.UName.Contains("mSkill_Bami_WaitMoment"))
        {
            if (targetUnit.WantToEnter == false)
                return;
            int skillLevel = targetRow.RefSkillOnTile.Level;
            // Grade gate for this skill: NORMAL always passes, RARE needs skill level 2 or more
            // (at level 1 it returns), UNIQUE and STORY never receive the effect, and any other
            // grade passes.
            switch (targetUnit.Grade)
            {
                case CharacterGrade.NORMAL:
                    break;
                case CharacterGrade.RARE:
                    if (skillLevel < 2)
                        return;
                    break;
                case CharacterGrade.UNIQUE:
                case CharacterGrade.STORY:
                    return;
            }
        }
        if (targetRow.RefSkillOnTile.UName.Contains("mSkill_Butter_Ambush"))
        {
            // This skill only affects a unit of the tile's own camp that stands on the tile's
            // CloseTileRow.
            if ((targetRow.CloseTileRow != targetUnit.TilePosition.row) || (targetRow.Camp != targetUnit.Camp))
                return;
        }
        if (this._supFxName == "")
        {
            return;
        }
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null)
        {
            return;
        }
        // Both detach methods rebuild this skill-and-tile ID, so it must be built the same way
        // here for the effect to be found and removed later.
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        int duration = this.CalculateDuration();
        targetUnit.ActionController.AttachSupEffect(seBaseData, genID, duration, _supParam, _strSupComments);
    }
    public override void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if (targetUnit == null)
        {
            return;
        }
        // 면역 체크
        bool isImmune = targetUnit.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_IMMUNE);
        // An immune unit keeps whatever effect carries this ID, because the removal is skipped.
        if (isImmune == true)
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }

        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        targetUnit.ActionController.RemoveSupEffect(genID);
    }
    /// <summary>
    /// Collects every character that holds an effect with this tile's ID and sends each one through
    /// the per-unit detach, so the immunity skip applies here as well.
    /// </summary>
    public override void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    {
        // 해당 스킬 이펙트 ID
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);

        // 유닛 후보
        List<CharacterInStage> allUnit = CharacterManager.Instance.Characters.FindAll(x =>
        {
            bool isExist = x.ActionController.SupFXsOnUnit.Exists(y => y.GenID == genID);
            return isExist;
        });
        if (allUnit == null)
        {
            return;
        }

        // Remove 시도
        foreach (CharacterInStage characterAtUnit in allUnit)
        {
            this.DetachWhileRevertPathAtUnit(targetRow, characterAtUnit);
        }
    }
    // 유닛 등장 시점에 보조원소 부여
    public void AttachWhenCharSpawn(CharacterInStage targetUnit, string referMseName)
    {
        if (targetUnit == null)
        {
            Debug.Log("Error - No Unit");
            return;
        }

        if (this._supFxName == "")
        {
            return;
        }
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null)
        {
            return;
        }

        // The ID pairs the parent skill with referMseName instead of a tile ID.
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, referMseName);
        int duration = this.CalculateDuration();
        targetUnit.ActionController.AttachSupEffect(seBaseData, genID, duration, _supParam, _strSupComments);
    }
}
