/*
 * Moves mountain and seaside units straight into the inn through a portal on the skill tile lane.
 * Reservation puts the configured support effect on the tile, at most once per support type, and
 * cancelling removes it by the skill-and-tile ID. During path finding, a unit gets the
 * sup_UnitUsePortal marker only while enough rooms remain after counting the units already marked.
 * Revert and recalculation remove the marker by the same ID. OccurWhenEnterTile sends a non-immune
 * unit into the inn when the tile it enters is on the skill tile lane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MoveSkillEffect_WarpToLobby : MoveSkillEffect
{
    // 보조 상태-Unit
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (_supFxName == "")
        {
            return;
        }
        SupportEffectData seBaseData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (seBaseData == null)
        {
            return;
        }

        // 중복 체크
        bool isExist = (targetRow.SupFXsOnTile?.Exists(x => x.SupType == seBaseData.supportType)) ?? false;
        // Nothing is attached when the tile already carries any effect of the same support type,
        // so repeated reservations add no duplicates. A null tile effect list counts as having
        // none.
        if (isExist == true)
        {
            return;
        }

        string genID = CommonMethods.MakeGenID_MSE(this._parentMoveSkill, targetRow.TileID);
        int duration = this.CalculateDuration();
        targetRow.AttachSupportEffectToSkillTile(seBaseData, genID, duration, _supParam);
    }
    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
        string genID = CommonMethods.MakeGenID_MSE(this._parentMoveSkill, targetRow.TileID);
        targetRow.DetachSupportEffectAtSkillTile(genID);
    }
    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        // 유닛 체크
        if (targetUnit == null)
        {
            return;
        }
        // Only MOUNTAIN and SEASIDE units can use the portal.
        if ((targetUnit.Camp != CampType.MOUNTAIN) && (targetUnit.Camp != CampType.SEASIDE))
        {
            return;
        }
        if ((_pickUnitType == MSE_PickUnitType.WANT_ENTER) && (targetUnit.WantToEnter == false))
        {
            return;
        }

        // 면역 체크
        if (targetUnit.HasImmune == true)
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }

        // 체크 할 인원
        List<CharacterInStage> portalCharacters = CharacterManager.Instance.Characters.FindAll(x =>
        {
            // Portal users are living units of the same camp that already carry the
            // sup_UnitUsePortal marker.
            return ((x.Camp == targetUnit.Camp) && (x.State == CharStateInStage.Alive) && x.ActionController.SupFXsOnUnit.Exists(y => y.UName == "sup_UnitUsePortal"));
        });
        List<CharacterInStage> readyCharacters = CharacterManager.Instance.Characters.FindAll(x =>
        {
            return (x.Camp == targetUnit.Camp && x.ReadyToEnter);       // 입실 준비가 된 상태는 플래그로 갖고있자!
        });

        // 포탈 쓰면 남은 객실 수
        var readyVacancy = InnEventManager.Instance.GetSpecCountVacancyBySpecaiGuest(readyCharacters, targetUnit.Camp);
        int suiteVacancy = readyVacancy.suiteVacancy;
        int commonVacancy = readyVacancy.commonVacancy;
        var portalVacancy = InnEventManager.Instance.GetSpecCountVacancyBySpecaiGuest(portalCharacters, targetUnit.Camp);
        int suiteVacancyOnPortal = portalVacancy.suiteVacancy;
        int commonVacancyOnPortal = portalVacancy.commonVacancy;

        // When the ready-based count is not -1, the portal-based count replaces it. A -1 falls
        // back to the inn's live vacancy count below.
        suiteVacancy = (suiteVacancy != -1) ? suiteVacancyOnPortal : suiteVacancy;
        commonVacancy = (commonVacancy != -1) ? commonVacancyOnPortal : commonVacancy;
        if (suiteVacancy == -1)
            suiteVacancy = InnManagerOnStage.Instance.CountVacancy_Suite(targetUnit.Camp);
        if (commonVacancy == -1)
            commonVacancy = InnManagerOnStage.Instance.CountVacancy_Common(targetUnit.Camp);

        // 입실 가능 인원
        int maxCanEnter = 0;    // 최대로 포탈을 사용할 수 있는 인원
        int suiteWish = portalCharacters.Count(x => x.WantSuite);   // 포탈 사용 예정 인원-스위트룸 요청 수
        // A unit that wants a suite is refused only when the suites are used up and the common
        // rooms cannot hold the rest. Example: with 5 portal users, suiteWish 3 and suiteVacancy
        // 2, maxCanEnter is 2 and the suites are full. That leaves 5 - 2 = 3 users for the common
        // rooms, so a commonVacancy of 3 returns.
        if (targetUnit.WantSuite == true)
        {
            maxCanEnter = Math.Min(suiteWish, suiteVacancy);
            if (suiteVacancy <= maxCanEnter)
            {
                maxCanEnter = portalCharacters.Count - maxCanEnter;
                if (commonVacancy <= maxCanEnter)
                    return;
            }
        }
        else
        {
            // Other units need common rooms for every portal user not placed in a suite. Example:
            // with 5 users, suiteWish 1 and suiteVacancy 2, 5 - 1 = 4, so a commonVacancy of 4 or
            // less returns.
            maxCanEnter = portalCharacters.Count - Math.Min(suiteWish, suiteVacancy);
            if (commonVacancy <= maxCanEnter)
                return;
        }

        // The attached effect here is sup_UnitUsePortal rather than _supFxName, and its presence
        // is what portalCharacters counts on later calls.
        SupportEffectData tmpSEBaseData = TableDataManager.Instance.FindSupportEffectData("sup_UnitUsePortal");
        if (tmpSEBaseData == null)
        {
            return;
        }

        // Attach
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        int duration = this.CalculateDuration();
        targetUnit.ActionController.AttachSupEffect(tmpSEBaseData, genID, duration, _supParam, _strSupComments);
    }
    public override void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        if (targetUnit == null)
        {
            return;
        }
        // 면역 체크
        bool isImmune = targetUnit.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_IMMUNE);
        // An immune unit keeps the marker, because nothing is removed.
        if (isImmune == true)
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }

        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        targetUnit.ActionController.RemoveSupEffect(genID);
    }
    /// <summary>
    /// Sends every character that holds an effect with this tile's ID through the per-unit detach.
    /// </summary>
    public override void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    {
        // 해당 스킬 이펙트 ID
        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);

        // 유닛 후보
        List<CharacterInStage> supEquipedUnits = CharacterManager.Instance.Characters.FindAll(x =>
        {
            return x.ActionController.SupFXsOnUnit.Exists(y => y.GenID == genID);
        });
        if (supEquipedUnits == null)
        {
            return;
        }

        // Detach 시도
        foreach (CharacterInStage tmpUnit in supEquipedUnits)
        {
            this.DetachWhileRevertPathAtUnit(targetRow, tmpUnit);
        }
    }
    /// <summary>
    /// Immune units are skipped, and only tiles on the skill tile lane trigger entry. EnterInn
    /// receives this effect's CurPeriod.
    /// </summary>
    public override void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {
        // 면역 체크
        if (targetUnit.HasImmune == true)
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }

        // 포탈이 있는 타일이 아니면 종료
        if (tile.tilePos.lane != DIConstants.LaneNumOfSkillTile)
        {
            return;
        }

        // 객실로 입장
        targetUnit.EnterInn(this.CurPeriod);
    }
}
