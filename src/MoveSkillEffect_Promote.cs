/*
 * Reserving the skill places one pending support effect on a skill tile row. At the move phase,
 * the effect queues promotion guests for the next turn, each rolled as rare or normal. Level 2 may
 * queue two guests, capped by the camp's spawn capacity, and it raises the rare chance. The result
 * line goes to the stage field log, and the path and start-tile hooks are empty.
 */
using System;
using UnityEngine;

public class MoveSkillEffect_Promote : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (String.IsNullOrEmpty(_supFxName) == true)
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

    public override void DetachWhileRevertPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
    }

    public override void DetachWhenCalculatePathAboutAllUnit(SkillTile targetRow)
    {
    }

    public override void OccurOnStartTileForOnlyStartType(SkillTile targetRow)
    {
    }
    public override bool ExecuteAtMovePhase(SkillTile targetRow, SupportEffect refSupFX)
    {
        int skillLV = _parentMoveSkill.Level;
        int spawnCount, delta;
        int curTurnCount = CommonMethods.CurTurnCount;
        string possibleSpawnKey = "mse_promote_wantsToEnter_00";

        switch (skillLV)
        {
            // 1레벨
            default:
                // Every level except 2 takes this branch: one guest with a 33% rare chance, and
                // this count is not capped by spawn capacity.
                spawnCount = 1;
                delta = 33;
                break;
            // 2레벨
            case 2:
                {
                    // 33% chance of two guests, capped at next-turn capacity. For example, 2 with
                    // capacity 1 gives 1, and capacity 0 gives 0, which skips the loop.
                    spawnCount = UnityEngine.Random.Range(0, 100) < 33 ? 2 : 1;

                    int calcSpawnableCount = CommonMethods.GetSpawnableCountByMSE((int)targetRow.Camp, curTurnCount + 1);

                    spawnCount = spawnCount > calcSpawnableCount ? calcSpawnableCount : spawnCount;
                    delta = 50;
                }
                break;
        }

        if (curTurnCount < (CommonMethods.MaxTurnCount) && spawnCount > 0)
        {
            for(int i = 0; i < spawnCount; i++)
            {
                // The grade enum's name is passed as the grade string, and each guest is rolled
                // independently as RARE with a delta percent chance.
                CharacterGrade pickRareOrNor = UnityEngine.Random.Range(0, 100) < delta ? CharacterGrade.RARE : CharacterGrade.NORMAL;
                SpawnManager.Instance.AddCharactersToSpawnTimeTableWithMSE(curTurnCount + 1, pickRareOrNor.ToString(), targetRow.Camp, possibleSpawnKey);
            }
        }

        // The log line carries only the guest count; no gold or fame is involved in this effect.
        string resultShowLog = $"[GUEST] +{spawnCount}";

        StageView.Instance.NextSpawnInfo.ShowStageFieldLog(targetRow.Camp, resultShowLog, _parentMoveSkill.CardImgIcon + "_normal");
        return true;
    }
}
