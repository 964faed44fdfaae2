/*
 * Reserving the skill places one pending support effect on a skill tile row. At the move phase,
 * the effect queues leaflet guests for the next turn, each with its own prize type. Level 2 rolls
 * a guest count capped by spawn capacity, picks a prize for each guest and pays gold per guest.
 * Every other level queues one guest with no prize and no gold. The prize type chooses the visitor
 * part of the spawn key, and the combined gold and guest result goes to the stage field log.
 */
using System;
using UnityEngine;

public class MoveSkillEffect_Leaflet : MoveSkillEffect
{
    /// <summary>
    /// NONE marks the level-1 guest, and OFF_LOW or OFF_100 mark level-2 guests. Each value chooses
    /// the visitor suffix in the spawn key below.
    /// </summary>
    private enum PrizeType { NO_SPAWN = 0, NONE = 1, OFF_LOW, OFF_100 };
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        if (String.IsNullOrEmpty(_supFxName) == true)
        {
            return;
        }
        SupportEffectData supportData = TableDataManager.Instance.FindSupportEffectData(_supFxName);
        if (supportData == null)
        {
            return;
        }

        // Any support effect of this type already on the tile blocks another one. A null list
        // counts as no effects.
        bool supPresence = targetRow.SupFXsOnTile?.Exists(x => x.SupType == supportData.supportType) ?? false;
        if (supPresence == true)
        {
            // 발동대기 서포트는 한번만 지정된다.
            return;
        }

        // The genID matches the one DetachWhenCanceledReserving builds, so a cancel removes this
        // exact effect.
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
        string resultShowLog = "";

        int skillLV = _parentMoveSkill.Level;

        bool bSpawn = true;
        PrizeType[] prizeType = null;
        string showSpawnCharacterImgName = "";

        int curTurnCount = CommonMethods.CurTurnCount;

        int goldGain = 0;

        switch (skillLV)
        {
            // 1레벨
            default:
                // Every level except 2 takes this branch: one guest with no prize, bSpawn stays
                // true, and no gold is paid.
                prizeType = new PrizeType[] { PrizeType.NONE };
                showSpawnCharacterImgName = "mse_leaflet_wantEnter";
                break;
            // 2레벨
            case 2:
                {
                    // Gets min(2 or 3, next-turn capacity). At 0 or below, prizeType stays null,
                    // and setting bSpawn to false keeps the spawn loop from reading it.
                    int calcSpawn = GetSpawnNumOnNextTurn(skillLV, (int)targetRow.Camp);
                    if(calcSpawn <= 0)
                    {
                        bSpawn = false;
                    }
                    else
                    {
                        prizeType = new PrizeType[calcSpawn];

                        showSpawnCharacterImgName = "mse_leaflet_mustEnter";

                        int prob_Level01 = 10;

                        for (int i = 0; i < calcSpawn; i++)
                        {
                            // In story stages up to 47 on day 1, every guest is OFF_LOW. Otherwise
                            // each guest has a 10% chance of OFF_100.
                            if (RestrictFreeProbForStory() == true)
                                prizeType[i] = PrizeType.OFF_LOW;
                            else
                                prizeType[i] = (UnityEngine.Random.Range(0, 100) < prob_Level01) ? PrizeType.OFF_100 : PrizeType.OFF_LOW;

                            // Each guest pays 5-10 gold, doubled for OFF_100. For example, two
                            // guests rolling 7 (OFF_LOW) and 8 (OFF_100) give 7 + 16 = 23.
                            goldGain += (UnityEngine.Random.Range(5, 11) * (prizeType[i] == PrizeType.OFF_100 ? 2 : 1));
                        }
                    }
                }
                break;
        }

        // Gold is applied and logged only when positive, so the level-1 branch shows no gold
        // entry.
        if(goldGain > 0)
        {
            InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(goldGain, targetRow.Camp, true);
            targetRow.RefInfoTile.ShowGoldAcquireEffect();
            resultShowLog += "[GOLD] " + TextEffect.AddPlusSign(goldGain);
        }
        
        if(bSpawn == true)
        {
            resultShowLog += "  [GUEST] " + TextEffect.AddPlusSign(prizeType.Length);
            for(int i = 0; i < prizeType.Length; i++)
            {
                // The spawn key is the display image name, a comma, then the visitor name for the
                // prize. An unknown prize falls back to the level-1 visitor.
                string spawnCharacterName = prizeType[i] switch
                {
                    PrizeType.NONE => showSpawnCharacterImgName + ",mse_leaflet_visitor_chapLv1",
                    PrizeType.OFF_LOW => showSpawnCharacterImgName + ",mse_leaflet_visitor_chapLv2A",
                    PrizeType.OFF_100 => showSpawnCharacterImgName + ",mse_leaflet_visitor_chapLv2B",
                    _ => showSpawnCharacterImgName + ",mse_leaflet_visitor_chapLv1",
                };

                // Each guest is queued for the next turn only while the current turn is below
                // MaxTurnCount.
                if (curTurnCount < CommonMethods.MaxTurnCount)
                {
                    SpawnManager.Instance.AddCharactersToSpawnTimeTableWithMSE(curTurnCount + 1, "normal", targetRow.Camp, spawnCharacterName);
                }
            }
        }

        StageView.Instance.NextSpawnInfo.ShowStageFieldLog(targetRow.Camp, resultShowLog, _parentMoveSkill.CardImgIcon + "_normal");
        return true;
    }

    /// <summary>
    /// Only level 2 rolls: a 33% chance of 3 guests, otherwise 2, capped at the camp's spawn
    /// capacity for the next turn. For example, a roll of 3 with capacity 2 returns 2. Level 1 and
    /// any other level return 1.
    /// </summary>
    private int GetSpawnNumOnNextTurn(int leafletLV, int camp)
    {
        switch(leafletLV)
        {
            case 1:
                break;
            case 2:
                {
                    int curTurn = CommonMethods.CurTurnCount;
                    int calcPropSpawn = UnityEngine.Random.Range(0, 100) < 33 ? 3 : 2;
                    int calcSpawnableCount = CommonMethods.GetSpawnableCountByMSE(camp, curTurn + 1);
                    int logicSpawnCount = (calcPropSpawn <= calcSpawnableCount) ? calcPropSpawn : calcSpawnableCount;
                    return logicSpawnCount;
                }
        }
        return 1;
    }

    /// <summary>
    /// Returns true only in story mode, on stage 47 or below, on day 1. Free mode and later stages
    /// return false.
    /// </summary>
    private bool RestrictFreeProbForStory()
    {
        if(StageView.Instance.IsFreeMode == true)
        {
            return false;
        }

        Debug.Log("##### RestrictFreeProbForStory - Leaflet Ver 2");

        var curStageNum = RecordDataManager.Instance.CurStageNum;

        if (curStageNum > 47)
            return false;
        else
            return CommonMethods.CurDayCount == 1;
    }
}
