/*
 * Reserving the skill places one pending support effect on a skill tile row. At the move phase,
 * the effect rolls level-based gold, fame, doubt and guest results for that row's camp.
 * AttachWhenReserved and DetachWhenCanceledReserving build the same genID from the parent skill
 * and tile ID, so a cancel removes exactly what the reservation attached. ExecuteAtMovePhase
 * applies each rolled change to the inn, builds a summary string and shows it in the stage field
 * log. The path and start-tile hooks are empty.
 */
using System;
using UnityEngine;

public class MoveSkillEffect_Busker : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (String.IsNullOrEmpty(_supFxName) == true)
        {
            return;
        }
        SupportEffectData supportData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if(supportData == null) { return; }

        // Any support effect of the same type already on the tile blocks a second one, whatever
        // its source. A null list counts as no effects.
        bool supPresence = targetRow.SupFXsOnTile?.Exists(x => x.SupType == supportData.supportType) ?? false;
        if(supPresence == true)
        {
            // 발동대기 서포트는 한번만 지정된다.
            return;
        }

        string genID = CommonMethods.MakeGenID_MSE(_parentMoveSkill, targetRow.TileID);
        // The duration may come from the parent skill's remaining area turns; see
        // CalculateDuration.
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
        int goldGain = 0;
        int fameGain = 0;
        int deltaDoubt = 0;
        bool bSpawn = false;

        switch(skillLV)
        {
            // 1레벨
            case 1:
                {
                    // Integer Random.Range excludes its upper bound. So level 1 gives 20-25 gold,
                    // a 50% chance of 1-3 fame, a 33% chance of 0 or -1 doubt, and a 25% spawn
                    // chance.
                    goldGain = UnityEngine.Random.Range(20, 26);
                    fameGain = UnityEngine.Random.Range(0, 100) < 50 ? UnityEngine.Random.Range(1, 4) : 0;
                    deltaDoubt = UnityEngine.Random.Range(0, 100) < 33 ? UnityEngine.Random.Range(0, 2) * (-1) : 0;
                    bSpawn = UnityEngine.Random.Range(0, 100) < 25;
                }
                break;
            // 2레벨
            case 2:
                {
                    // Level 2 gives 33-39 gold, a 67% chance of 4-5 fame, a 50% chance of 0 to -2
                    // doubt, and a 33% spawn chance.
                    goldGain = UnityEngine.Random.Range(33, 40);
                    fameGain = UnityEngine.Random.Range(0, 100) < 67 ? UnityEngine.Random.Range(4, 6) : 0;
                    deltaDoubt = UnityEngine.Random.Range(0, 100) < 50 ? UnityEngine.Random.Range(0, 3) * (-1) : 0;
                    bSpawn = UnityEngine.Random.Range(0, 100) < 33;
                }
                break;
            default:
                // Any other level logs a message and returns false before any gold, fame or log
                // change is made.
                Debug.Log("Only Level 1 ~ Level 2");
                return false;
        }

        string resultShowLog = "";

        // 골드에 대한 변화.
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(goldGain, targetRow.Camp, true);
        targetRow.RefInfoTile.ShowGoldAcquireEffect();
        resultShowLog += "[GOLD] " + TextEffect.AddPlusSign(goldGain);

        // 명성에 대한 변화.
        if (fameGain > 0)
        {
            InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(fameGain, targetRow.Camp);
            targetRow.RefInfoTile.ShowFameAcquireEffect(targetRow.Camp);
            resultShowLog += $"  [FAME_{(targetRow.Camp == CampType.SEASIDE ? "S" : "M")}] " + TextEffect.AddPlusSign(fameGain);
        }

        // 의심점수에 대한 변화.
        if (deltaDoubt < 0)
        {
            // Reached only with a negative roll. A hit that rolls 0 is treated like a miss and
            // adds nothing to the log.
            InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(deltaDoubt, targetRow.Camp, true);
            resultShowLog += "  [DOUBT_DEC] " + TextEffect.AddPlusSign(deltaDoubt);
        }

        // 손님 등장에 대한 변화.
        if (bSpawn == true)
        {
            int curTurnCount = CommonMethods.CurTurnCount;

            int spawnableCount = CommonMethods.GetSpawnableCountByMSE((int)targetRow.Camp, curTurnCount + 1);
            // Caps the single guest at the camp's remaining capacity for the next turn: capacity 0
            // gives 0 and skips the spawn, and any capacity of 1 or more gives 1.
            int spawnCount = 1 > spawnableCount ? spawnableCount : 1;

            // The guest is queued for the next turn, so nothing is queued once the current turn
            // reaches MaxTurnCount.
            if (curTurnCount < (CommonMethods.MaxTurnCount) && spawnCount > 0)
            {
                SpawnManager.Instance.AddCharactersToSpawnTimeTableWithMSE(curTurnCount + 1, "normal", targetRow.Camp, "mse_busker_wantsToEnter_00");
                resultShowLog += "  [GUEST] +1";
            }
        }

        // The icon name is the parent skill's card icon plus "_normal". Returning true reports
        // that the move-phase effect ran.
        StageView.Instance.NextSpawnInfo.ShowStageFieldLog(targetRow.Camp, resultShowLog, _parentMoveSkill.CardImgIcon + "_normal");
        return true;
    }
}
