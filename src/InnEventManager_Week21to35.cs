/*
 * Story hooks for weeks 21 to 35 of the inn campaign. Each hook reads state from the shared
 * singleton managers: turn and day counts from StageManager, quest states from QuestManager,
 * visitors from CharacterManager and tiles from InnTileManager. When its condition holds, the hook
 * plays a named event through ApplyInnEventsOnStage or ApplyInnEventsOnIntermission. Most bool
 * hooks pass on the result of that call, and the CheckUnavailable and HasRestriction ones return
 * true to block the action they guard. The void SInnE hooks chain a follow-up event or prepare
 * state. Many branches test IsOccuredEvent, so the event that ran earlier decides which variant
 * plays later.
 */
using Kino;
using Kino.ColorGrading;
using System.Collections.Generic;
using UnityEngine;
using static System.Collections.Specialized.BitVector32;

public partial class InnEventManager
{
    /// <summary>
    /// Chooses the week 24 ending from the quest result: a succeeded goal_t06s04_3 gives ending A,
    /// and anything else, including a failed or unfinished quest, gives ending B.
    /// </summary>
    private void SInnE_diagW24_S_END_E()
    {
        if (QuestManager.Instance.IsSucceededQuest("goal_t06s04_3"))
        {
            ApplyInnEventsOnStage("w24_stage_endA", null);
        }
        else
        {
            ApplyInnEventsOnStage("w24_stage_endB", null);
        }
    }


    /// <summary>
    /// Gives the inn the infinite-AP effect for the rest of the stage and then refreshes every
    /// worker panel, so the UI shows the new state at once.
    /// </summary>
    private void AddSupFxToInnForUnlimitedAP_Week24()
    {
        string mseName = "mse_noSkill_infiniteAP";
        // The count includes the current turn. For example, with WholeTurnLength 15 and TurnCount
        // 4 the effect lasts 15 - 4 + 1 = 12 turns, covering turns 4 through 15.
        int turnDuration = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 1;

        InnManagerOnStage.Instance.AttachSupEffectByMSE(mseName, turnDuration);
        WorkerManager.Instance.UpdateUIAllWorkerInfo();
    }

    /// <summary>
    /// Blocks the first-turn move while the vacation happening case has been drawn and is still in
    /// the NORMAL state. It shows the explanation and returns true; on any other turn, or when the
    /// case is absent or in another state, the move goes ahead.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek24()
    {
        if (StageManager.Instance.TurnCount == 1)
        {
            HappeningCase vacationCase = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_specT06W4_vacation");
            if (vacationCase != null && vacationCase.State == HpnCaseState.NORMAL)
            {
                ApplyInnEventsOnStage("w24_stage_01a", null);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Plays the week 24 result event only on turn 4 and passes on its result. Other turns return
    /// false.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek24()
    {
        if (StageManager.Instance.TurnCount == 4)
        {
            return ApplyInnEventsOnStage("w24_stage_03", null);
        }

        return false;
    }

    #region week21
    /// <summary>
    /// Tutorial step that opens the room manager highlight when the panel is closed. It then marks
    /// tile positions 0 to 11 that can be expanded, checking the mountain camp first.
    /// </summary>
    private void SInnE_diagW21_TC06A_E()
    {
        if (InnLobbyView.Instance.manageInn.IsOpened == false)
        {
            SInnE_HighligntManageRooms();
        }

        for (int i = 0; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN, true))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, i);
            }
            else if (InnTileManager.Instance.IsExpandable(i, CampType.SEASIDE, true))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, i);
            }
        }
    }


    /// <summary>
    /// Follow-up step that narrows the highlights to the camp of the tile the player picked. It
    /// calls IsExpandable with false instead of the true used in the first step.
    /// </summary>
    private void SInnE_diagW21_TC06B_E()
    {
        // Assumes a board tile is already selected; the camp is read through
        // SelectedUIBoardTile.RefSpace.
        CampType camp = InnLobbyView.Instance.manageInn.SelectedUIBoardTile.RefSpace.CampType;

        for (int i = 0; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, camp, false))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(camp, i);
            }
        }
    }



    /// <summary>
    /// Restriction check for buying a tile in chapter 6. Picking an expandable tile is never
    /// restricted. Picking any other tile is blocked with a lobby dialogue only while some
    /// expandable tile still exists in the same camp, and with none left it returns false.
    /// </summary>
    private bool HasRestrictByStoryEventOnChap06(int tilePosIndex, int boughtStep, int ownStep, int unlockStep, CampType camp)
    {
        bool isExpandable = InnTileManager.Instance.IsExpandable(tilePosIndex, camp, false);

        if (isExpandable == true)
        {
            return false;
        }

        for (int i = 0; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, camp, false))
            {
                ApplyInnEventsOnIntermission("w21_lobby_tc06b", null);
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// True while at least one of positions 0 to 11 is expandable in either camp, using the same
    /// IsExpandable(..., true) test as the first week 21 tutorial step. Stage start stays
    /// restricted until no such tile remains.
    /// </summary>
    private bool HasRestrictionStartingStageByTutorialOnChap06
    {
        get
        {
            for (int i = 0; i <= 11; i++)
            {
                if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN, true))
                {
                    return true;
                }
                else if (InnTileManager.Instance.IsExpandable(i, CampType.SEASIDE, true))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Week 25 stage dialogue chain: the end of w25_stage_01 starts w25_stage_t1, and the end of
    /// w25_stage_t1 starts w25_stage_t2.
    /// </summary>
    private void SInnE_diagW25_S_01_E()
    {
        ApplyInnEventsOnStage("w25_stage_t1", null);
    }


    private void SInnE_diagW25_S_T1_E()
    {
        ApplyInnEventsOnStage("w25_stage_t2", null);
    }

    #endregion


    #region Chapter07- w27 
    /// <summary>
    /// From turn 5 on, plays a seaside story event when more than two characters stay in the
    /// seaside camp, if the name suggests the threshold.
    /// </summary>
    private bool CheckEvent_OnEnter_MoveForWeek27()
    {
        if (StageManager.Instance.TurnCount >= 5)
        {
            string stageName = "w27_stage_02";
            if (StageManager.Instance.IsOccuredEvent(stageName) == false && CharacterManager.Instance.HasStayingCharactersMore_Camp(CampType.SEASIDE, 2))
            {
                return ApplyInnEventsOnStage(stageName, null);
            }

            // Both events test the same staying condition, so w27_stage_04 is reached only after
            // w27_stage_02 already counts as occurred. That makes them fire on separate entries,
            // in that order.
            stageName = "w27_stage_04";
            if (StageManager.Instance.IsOccuredEvent(stageName) == false && CharacterManager.Instance.HasStayingCharactersMore_Camp(CampType.SEASIDE, 2))
            {
                return ApplyInnEventsOnStage(stageName, null);
            }
        }

        return false;
    }
    #endregion



    #region w28

    /// <summary>
    /// Week 28 dialogue chain: the end of w28_stage_01 starts w28_stage_t1, and the end of
    /// w28_stage_t1 starts w28_stage_02.
    /// </summary>
    private void SInnE_diagW28_S_01_E()
    {
        ApplyInnEventsOnStage("w28_stage_t1", null);
    }



    private void SInnE_diagW28_S_T1_E()
    {
        ApplyInnEventsOnStage("w28_stage_02", null);
    }


    /// <summary>
    /// Reacts when a character token is spent in week 28. In the move phase only MAY costs matter:
    /// before w28_stage_02 the reply is 03A2, and afterwards it is 03A3 while the week 28 quest is
    /// in progress. Outside the move phase nothing happens until w28_stage_02 has occurred and the
    /// quest is in progress; then BUTTER shows 03B3 and WISPIE shows 03B2.
    /// </summary>
    private bool CheckEvent_UseCharacterTokenOnWeek28(CostType costType, bool isOnMovePhase, bool isBySkill)
    {
        if (isOnMovePhase)
        {
            if (costType != CostType.MAY)
            {
                return false;
            }

            if (StageManager.Instance.IsOccuredEvent("w28_stage_02") == false)
            {
                return ApplyInnEventsOnStage("w28_stage_03A2", null);
            }
            else if (QuestManager.Instance.IsInProgressQuest(refQNameOnWeek28))
            {
                return ApplyInnEventsOnStage("w28_stage_03A3", null);
            }
        }
        else
        {
            if (StageManager.Instance.IsOccuredEvent("w28_stage_02") == false)
            {
                return false;
            }
            else if (QuestManager.Instance.IsInProgressQuest(refQNameOnWeek28))
            {
                if (costType == CostType.BUTTER)
                {
                    return ApplyInnEventsOnStage("w28_stage_03B3", null);
                }
                else if (costType == CostType.WISPIE)
                {
                    return ApplyInnEventsOnStage("w28_stage_03B2", null);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Blocks moves that spend MAY on a reserved happening case until the week 28 quest succeeds. A
    /// block shows one of the same two dialogues as the token hook and highlights every offending
    /// case button.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek28()
    {
        if (QuestManager.Instance.IsSucceededQuest(refQNameOnWeek28))
        {
            return false;
        }

        List<HappeningCase> casesForReserved = HappeningCaseManager.Instance.GetReservedHpnCases();

        if (casesForReserved == null || casesForReserved.Count == 0)
        {
            return false;
        }

        if (casesForReserved.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.MAY) > 0))
        {
            if (StageManager.Instance.IsOccuredEvent("w28_stage_02") == false)
            {
                ApplyInnEventsOnStage("w28_stage_03A2", null);
            }
            else if (QuestManager.Instance.IsInProgressQuest(refQNameOnWeek28))
            {
                ApplyInnEventsOnStage("w28_stage_03A3", null);
            }
            else
            {
                return false;
            }

            // Same predicate as the Exists test above, so the list holds at least one case here.
            List<HappeningCase> targetsForHighlight = casesForReserved.FindAll(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.MAY) > 0);
            for (int i = 0; i < targetsForHighlight.Count; i++)
            {
                StageView.Instance.HighlightButtonsForTutorial(2, targetsForHighlight[i].UName, true);
            }

            return true;
        }

        return false;
    }

    private bool CheckEvent_BeforeEndBattleOnStoryForWeek28()
    {
        return false;
    }

    #region w28 길-슬라임&진 전투 중 발생
    /// <summary>
    /// Battle alert for week 28. It fires only while the week 28 quest is in progress and after
    /// w28_stage_02 has occurred, and it returns the result of playing w28_stage_03A1.
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek28()
    {
        if (QuestManager.Instance.IsInProgressQuest(refQNameOnWeek28) == false)
        {
            return false;
        }

        if (StageManager.Instance.IsOccuredEvent("w28_stage_02"))
        {
            return ApplyInnEventsOnStage("w28_stage_03A1", null);
        }

        return false;
    }

    /// <summary>
    /// While goal_t07s04_5 is in progress, starting a battle is refused with w28_stage_03B4 unless
    /// the reserved battle skill belongs to the clean group.
    /// </summary>
    private bool CheckUnavailableStartBattleWithEventForWeek28()
    {
        if (QuestManager.Instance.IsInProgressQuest("goal_t07s04_5"))
        {
            BattleSkill refBattleSkill = SkillManager.Instance.CurReservedPlayerBattleSkill;
            // A missing reserved skill counts as group 0, so the event also blocks battles started
            // with no skill reserved. Only the clean group passes.
            if ((refBattleSkill?.GroupID ?? 0) != (int)SkillGroup.B_L_CLEAN)
            {
                return ApplyInnEventsOnStage("w28_stage_03B4", null);
            }
        }

        return false;
    }
    #endregion
    #endregion

    /// <summary>
    /// From turn 8 on, plays one of three variants of the w30_stage_03 event, and only while none
    /// of them has occurred yet. The variant follows which camps have staying characters: both
    /// camps give the _A variant, the mountain camp alone gives m and the seaside camp alone gives
    /// s.
    /// </summary>
    private bool CheckEvent_OnEnter_MoveForWeek30()
    {
        if (StageManager.Instance.TurnCount < 8)
        {
            return false;
        }

        string stageName = "w30_stage_03_A";
        string stageNameM = "w30_stage_03m";
        string stageNameS = "w30_stage_03s";

        if (StageManager.Instance.IsOccuredEvent(stageName) == false && StageManager.Instance.IsOccuredEvent(stageNameM) == false && StageManager.Instance.IsOccuredEvent(stageNameS) == false)
        {
            if (CharacterManager.Instance.HasStayingCharacters)
            {
                bool hasM = CharacterManager.Instance.HasStayingCharacters_Camp(CampType.MOUNTAIN);
                bool hasS = CharacterManager.Instance.HasStayingCharacters_Camp(CampType.SEASIDE);
                if (hasM && hasS)
                {
                    return ApplyInnEventsOnStage(stageName, null);
                }
                else if (hasM)
                {
                    return ApplyInnEventsOnStage(stageNameM, null);
                }
                else if (hasS)
                {
                    return ApplyInnEventsOnStage(stageNameS, null);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the goal_t08s02_4 quest to the drawn table, starting on the turn after the current one.
    /// </summary>
    private void SInnE_diagW30_S_03_E()
    {
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t08s02_4", StageManager.Instance.TurnCount + 1);
    }

    #region W31

    /// <summary>
    /// The end of w31_stage_02 starts the w31_stage_t1 dialogue.
    /// </summary>
    private void SInnE_diagW31_S_02_E()
    {
        ApplyInnEventsOnStage("w31_stage_t1", null);
    }

    /// <summary>
    /// Continues with the camp variant chosen on the turn-2 quit of the move phase: w31_stage_02em
    /// leads to 05m and w31_stage_02es leads to 05s. If neither has occurred, nothing plays.
    /// </summary>
    private void SInnE_diagW31_S_05e_E()
    {
        if (StageManager.Instance.IsOccuredEvent("w31_stage_02em"))
        {
            ApplyInnEventsOnStage("w31_stage_05m", null);
        }
        else if (StageManager.Instance.IsOccuredEvent("w31_stage_02es"))
        {
            ApplyInnEventsOnStage("w31_stage_05s", null);
        }
    }

    /// <summary>
    /// Checks whether the special week 31 guest can get a room. It asks
    /// GetRoomTypeForSpecialGuestWeek31 for the room type, which is 2 for this guest, and scans the
    /// room tiles of the guest's camp for one empty for that type. A room found plays 06_ea, and
    /// none found plays 06_eb. The later w31_stage_07 branch reads which of the two ran.
    /// </summary>
    private void SInnE_diagW31_S_06_E()
    {
        var targetChar = CharacterManager.Instance.Characters.Find(x => x.UName == _charUName_w31_1jk);
        int roomType = GetRoomTypeForSpecialGuestWeek31(targetChar);

        if (InnTileManager.Instance.RoomTilesOnBoardOrderByUID(targetChar.Camp).Exists(x => x.IsEmptyForSpecRoomType(roomType, targetChar) == true))
        {
            ApplyInnEventsOnStage("w31_stage_06_ea", null);
        }
        else
        {
            ApplyInnEventsOnStage("w31_stage_06_eb", null);
        }
    }

    /// <summary>
    /// Game-over hook for week 31. It looks up goal_t08s03_2 among all quests and opens the
    /// quest-failure popup for it.
    /// </summary>
    private void SInnE_diagW31_S_06_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");

        Quest refQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t08s03_2");
        GameOverPopup.Instance.ShowWhenQuestFails(refQuest);
    }

    /// <summary>
    /// Strips the week 31 guest's support effects, keeping the two named ones, then forces the
    /// immune and speed-up effects on. Move paths are recalculated afterwards so the new speed
    /// takes effect. Returns quietly if the character is not on the stage.
    /// </summary>
    private void SInnE_diagW31_S_06C_E()
    {
        CharacterInStage target = CharacterManager.Instance.Characters.Find(x => x.UName == _charUName_w31_1jk);
        if (target == null)
        {
            return;
        }

        target.ActionController.RemoveSupEffectsAllExceptSome("sup_UnitMustEnter_W31,sup_Unit1stEnter");
        target.ActionController.InforceToAttachSupEffectsAndActiveByNoSkillMSE("mse_noSkill_immune,mse_noSkill_SpeedUp2");
        SkillManager.Instance.ReCalculatePathForMoveSkill(true);
    }

    /// <summary>
    /// Picks the w31_stage_07 follow-up from the room check: 06_ea gives 07_ea, 06_eb gives 07_eb,
    /// and with neither nothing plays.
    /// </summary>
    private void SInnE_diagW31_S_07_E()
    {
        if (StageManager.Instance.IsOccuredEvent("w31_stage_06_ea"))
        {
            ApplyInnEventsOnStage("w31_stage_07_ea", null);
        }
        else if (StageManager.Instance.IsOccuredEvent("w31_stage_06_eb"))
        {
            ApplyInnEventsOnStage("w31_stage_07_eb", null);
        }
    }



    /// <summary>
    /// From turn 14 on, plays w31_stage_06c while the week 31 guest is on a row below 12. It stops
    /// once the guest reports HasImmune, which is the state SInnE_diagW31_S_06C_E sets up, and it
    /// returns false if the guest is absent.
    /// </summary>
    private bool CheckEvent_OnEnter_MoveForWeek31()
    {
        if (StageManager.Instance.TurnCount >= 14)
        {
            CharacterInStage targetChar = CharacterManager.Instance.Characters.Find(x => x.UName == _charUName_w31_1jk);
            if (targetChar == null)
            {
                return false;
            }

            if (targetChar.HasImmune)
            {
                return false;
            }

            if (targetChar.TilePosition.row < 12)
            {
                return ApplyInnEventsOnStage("w31_stage_06c", null);
            }
        }

        return false;
    }

    /// <summary>
    /// Plays w31_stage_06b whenever pathfinding runs for the week 31 guest; other characters return
    /// false.
    /// </summary>
    private bool CheckEvent_CharacterFindPathForWeek31(string charUName)
    {
        if (charUName == _charUName_w31_1jk)
        {
            return ApplyInnEventsOnStage("w31_stage_06b", null);
        }

        return false;
    }

    /// <summary>
    /// Locks the first two turns of week 31 to a scripted move. A turn is blocked with its dialogue
    /// when the required move skill is not reserved, or when any reserved happening case still
    /// spends the wrong staff cost.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek31()
    {
        if (StageManager.Instance.TurnCount == 1)
        {
            // Turn 1 requires the promote move skill to be reserved, and turn 2 requires the busker.
            // When the skill is reserved, the move is still blocked while any hazard case uses the
            // wrong staff (SARA on turn 1, BAMI on turn 2), and those buttons are highlighted.
            if (SkillManager.Instance.MoveSkills.Exists(x => x.GroupID == (int)SkillGroup.M_L_PROMOTE && x.State == SkillState.RESERVED) == false)
            {
                ApplyInnEventsOnStage("w31_stage_01a", null);
                return true;
            }
            else
            {
                // With the skill reserved but no reserved happening cases, the turn-1 move is
                // allowed.
                List<HappeningCase> casesForReserved = HappeningCaseManager.Instance.GetReservedHpnCases();

                if (casesForReserved == null || casesForReserved.Count == 0)
                {
                    return false;
                }

                if (casesForReserved.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0))
                {
                    ApplyInnEventsOnStage("w31_stage_01a", null);

                    List<HappeningCase> targetsForHighlight = casesForReserved.FindAll(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0);
                    for (int i = 0; i < targetsForHighlight.Count; i++)
                    {
                        StageView.Instance.HighlightButtonsForTutorial(2, targetsForHighlight[i].UName, true);
                    }

                    return true;
                }
            }
        }


        if (StageManager.Instance.TurnCount == 2)
        {
            if (SkillManager.Instance.MoveSkills.Exists(x => x.GroupID == (int)SkillGroup.M_L_BUSKER && x.State == SkillState.RESERVED) == false)
            {
                ApplyInnEventsOnStage("w31_stage_02a", null);
                return true;
            }
            else
            {
                // Same pattern as turn 1, with the busker skill and the BAMI cost.
                List<HappeningCase> casesForReserved = HappeningCaseManager.Instance.GetReservedHpnCases();
                
                if (casesForReserved == null || casesForReserved.Count == 0)
                {
                    return false;
                }

                if (casesForReserved.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.BAMI) > 0))
                {
                    ApplyInnEventsOnStage("w31_stage_02a", null);

                    List<HappeningCase> targetsForHighlight = casesForReserved.FindAll(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.BAMI) > 0);
                    for (int i = 0; i < targetsForHighlight.Count; i++)
                    {
                        StageView.Instance.HighlightButtonsForTutorial(2, targetsForHighlight[i].UName, true);
                    }

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// On the turn-2 quit of the move phase, records the camp variant (02em or 02es) that
    /// w31_stage_05 branches on later. It returns true on turn 2 whichever variant played.
    /// </summary>
    private bool CheckEventTriggerOnly_OnQuit_MoveForWeek31()
    {
        if (StageManager.Instance.TurnCount == 2)
        {
            MoveSkill refSkill = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_L_BUSKER);
            // Assumes the busker skill exists and has a tile on the map. The camp of that tile
            // picks the variant that w31_stage_05 branches on later.
            if (StageManager.Instance.skillTileMap.FindSkillTile(refSkill).Camp == CampType.MOUNTAIN)
            {
                ApplyInnEventsOnStage("w31_stage_02em", null);
            }
            else
            {
                ApplyInnEventsOnStage("w31_stage_02es", null);
            }

            return true;
        }

        return false;
    }


    /// <summary>
    /// Battle alert for week 31. After turn 9, it plays w31_stage_06a when any battle-ready unit
    /// carries a quest marked with the VISIT_MUST condition.
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek31()
    {
        // The alert fires on DifficultyType.EASY alone and returns false on every other difficulty.
        bool isEasyMode = RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY;
        if (isEasyMode == false)
        {
            return false;
        }

        // The test is <= 9, so the alert starts on turn 10.
        if (StageManager.Instance.TurnCount <= 9)
        {
            return false;
        }

        var allUnits = CharacterManager.Instance.GetBattleReadyCharacters;

        if (allUnits.Exists(x => x.ActionController.MarkedQuestsOnUnit.Exists(y => y.ConditionType == QConditionType.VISIT_MUST)) == true)
        {
            return ApplyInnEventsOnStage("w31_stage_06a", null);
        }

        return false;
    }

    /// <summary>
    /// Gives the week 31 guest priority 100 when visitors are picked; every other name gets 0.
    /// </summary>
    private int GetPriorityForPickVisitorsOnStoryWeek31(string uName)
    {
        if (uName == _charUName_w31_1jk)
        {
            return 100;
        }

        return 0;
    }

    /// <summary>
    /// Returns room type 2 for the week 31 guest and the fallback value 99 for anyone else.
    /// </summary>
    private int GetRoomTypeForSpecialGuestWeek31(CharacterInStage visitor)
    {
        if (visitor.UName == _charUName_w31_1jk)
        {
            return 2;
        }

        return 99;
    }


    /// <summary>
    /// After units enter the inn, plays w31_stage_06 from turn 10 on if the week 31 guest is among
    /// this period's staying visitors. A null visitor list counts as no visit.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek31()
    {
        if (StageManager.Instance.TurnCount <= 9)
        {
            return false;
        }

        var innVisits = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
        if (innVisits?.Exists(x => x.UName == _charUName_w31_1jk) == true)
        {
            return ApplyInnEventsOnStage("w31_stage_06", null);
        }

        return false;
    }

    /// <summary>
    /// At night from turn 9 on, plays w31_stage_07 when the week 31 guest is staying. This bound is
    /// &lt; 9 where the entry hook uses &lt;= 9, so turn 9 qualifies here but not there.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek31()
    {
        if (StageManager.Instance.TurnCount < 9)
        {
            return false;
        }

        if (StageManager.Instance.CurPeriodOfDay != PeriodOfDay.NIGHT)
        {
            return false;
        }

        if (CharacterManager.Instance.HasStayingCharacter(_charUName_w31_1jk, true))
        {
            return ApplyInnEventsOnStage("w31_stage_07", null);
        }

        return false;
    }
    #endregion


    #region W32
    private void SInnE_diagW32_S_02_E()
    {
    }

    /// <summary>
    /// Camera setup before w32_stage_03A: tilts to the row of the md character. Assumes that
    /// character exists.
    /// </summary>
    private void SInnE_diagW32_S_03A_P()
    {
        var targetChar = CharacterManager.Instance.Characters.Find(x => x.UName == _charUName_w32_2md);
        CommonMethods.TiltCameraToRow(targetChar.TilePosition.row);
    }

    /// <summary>
    /// Week 32 chain on turn 9: 03A leads to 03B and 03B leads to w32_stage_02. Each step has a _P
    /// hook that points the camera at the character speaking.
    /// </summary>
    private void SInnE_diagW32_S_03A_E()
    {
        ApplyInnEventsOnStage("w32_stage_03B", null);
    }

    private void SInnE_diagW32_S_03B_P()
    {
        var targetChar = CharacterManager.Instance.Characters.Find(x => x.UName == _charUName_w32_1gr);
        CommonMethods.TiltCameraToRow(targetChar.TilePosition.row);
    }

    private void SInnE_diagW32_S_03B_E()
    {
        ApplyInnEventsOnStage("w32_stage_02", null);
    }

    /// <summary>
    /// Schedules w32_stage_06 in the stage timetable for the next turn instead of playing it now.
    /// </summary>
    private void SInnE_diagW32_S_06_E()
    {
        int currTurn = StageManager.Instance.TurnCount;
        StageManager.Instance.PushSpecDiagEventToTimeTable("w32_stage_06", currTurn + 1);
    }

    /// <summary>
    /// Game-over hook for week 32. It opens the quest-failure popup for goal_t08s04_2.
    /// </summary>
    private void SInnE_diagW32_S_06_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");

        Quest refQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t08s04_2");
        GameOverPopup.Instance.ShowWhenQuestFails(refQuest);
    }

    /// <summary>
    /// Plays w32_stage_03A on turn 9 exactly, which starts the chain above.
    /// </summary>
    private bool CheckEvent_OnEnter_MoveForWeek32()
    {
        if (StageManager.Instance.TurnCount == 9)
        {
            return ApplyInnEventsOnStage("w32_stage_03A", null);
        }

        return false;
    }

    /// <summary>
    /// Battle alert for week 32. It is active from turn 8 and plays w32_stage_05a when any
    /// battle-ready unit carries a VISIT_MUST quest mark.
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek32()
    {
        // Same test as week 31: only DifficultyType.EASY goes on; any other difficulty skips the
        // week 32 battle alert.
        bool isEasyMode = RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY;
        if (isEasyMode == false)
        {
            return false;
        }

        if (StageManager.Instance.TurnCount <= 7)
        {
            return false;
        }

        var allUnits = CharacterManager.Instance.GetBattleReadyCharacters;

        if (allUnits.Exists(x => x.ActionController.MarkedQuestsOnUnit.Exists(y => y.ConditionType == QConditionType.VISIT_MUST)) == true)
        {
            return ApplyInnEventsOnStage("w32_stage_05a", null);
        }

        return false;
    }

    /// <summary>
    /// Both week 32 guests (gr and md) get visitor-pick priority 100; everyone else gets 0.
    /// </summary>
    private int GetPriorityForPickVisitorsOnStoryWeek32(string uName)
    {
        if (uName == _charUName_w32_1gr || uName == _charUName_w32_2md)
        {
            return 100;
        }

        return 0;
    }


    #region w32 객실 숙박 이슈 - 진+블루 처리
    /// <summary>
    /// Room rule for seaside guests on day 3, active until w32_stage_05 has occurred; outside these
    /// conditions it returns 99. Inside them, gr always gets 2 and md gets 2 only while at least
    /// one seaside deluxe room is not full. Any other guest gets 1 while two or fewer such rooms
    /// remain, so with 2 free rooms the result is 1 and with 3 it is 99.
    /// </summary>
    private int GetRoomTypeForSpecialGuestWeek32(CharacterInStage visitor)
    {
        if (visitor.Camp != CampType.SEASIDE)
        {
            return 99;
        }

        if (StageManager.Instance.DayCount != 3)
        {
            return 99;
        }

        if (StageManager.Instance.IsOccuredEvent("w32_stage_05"))
        {
            return 99;
        }

        // Counts seaside deluxe rooms that are not full, once per call. The count is logged and
        // drives the md and other-guest branches.
        var vacanciesForDeluxAtSea = InnTileManager.Instance.AllRoomTilesOnBoard.FindAll(x => x.BelongingCamp == CampType.SEASIDE && x.RoomType == RoomType.DELUXE && x.IsFull == false);
        int originalCountForDelux = vacanciesForDeluxAtSea.Count;

        Debug.Log(string.Format("{0} 여관 입장: 현재 고급객실 빈 방 개수 = {1}", visitor.CharName, originalCountForDelux));

        if (visitor.UName == _charUName_w32_1gr)
        {
            return 2;
        }
        else if (visitor.UName == _charUName_w32_2md)
        {
            if (originalCountForDelux >= 1)
            {
                return 2;
            }
            else
            {
                return 99;
            }
        }
        else
        {
            if (originalCountForDelux <= 2)
            {
                return 1;
            }
            else
            {
                return 99;
            }
        }
    }

    /// <summary>
    /// Vacancy override for day 3 in the seaside camp before w32_stage_05. The camp comes from the
    /// first candidate, or from the camp argument when the list is empty. The first element is -1
    /// on every path, and (-1, -1) means no override.
    /// </summary>
    private (int, int) GetSpecCountVacancyBySpecaiGuestWeek32(List<CharacterInStage> candidates, CampType camp = CampType.NONE)
    {
        if (StageManager.Instance.DayCount != 3)
        {
            return (-1, -1);
        }

        if (StageManager.Instance.IsOccuredEvent("w32_stage_05"))
        {
            return (-1, -1);
        }

        if (candidates.Count > 0)
        {
            if (candidates[0].Camp != CampType.SEASIDE)
            {
                return (-1, -1);
            }
        }
        else
        {
            if (camp != CampType.SEASIDE)
            {
                return (-1, -1);
            }
        }

        int originalCount = InnManagerOnStage.Instance.CampStat_Sea.CountVacancy_Common;

        // When neither week 32 guest is a candidate, two common vacancies are held back for them.
        // For example, 5 vacancies are reported as 3.
        if (candidates.Exists(x => x.UName == _charUName_w32_1gr || x.UName == _charUName_w32_2md) == false)
        {
            return (-1, originalCount - 2);
        }

        return (-1, originalCount);
    }

    /// <summary>
    /// From turn 8 on, plays w32_stage_05 once gr is among this period's staying visitors. If it
    /// counts as occurred afterwards, the two day-3 room rules above stop applying.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek32()
    {
        if (StageManager.Instance.TurnCount <= 7)
        {
            return false;
        }

        var innVisits = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
        if (innVisits?.Exists(x => x.UName == _charUName_w32_1gr) == true)
        {
            return ApplyInnEventsOnStage("w32_stage_05", null);
        }

        return false;
    }

    /// <summary>
    /// At night from turn 8 on, plays w32_stage_07 when gr is staying.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek32()
    {
        if (StageManager.Instance.TurnCount <= 7)
        {
            return false;
        }

        if (StageManager.Instance.CurPeriodOfDay != PeriodOfDay.NIGHT)
        {
            return false;
        }

        if (CharacterManager.Instance.HasStayingCharacter(_charUName_w32_1gr, true))
        {
            return ApplyInnEventsOnStage("w32_stage_07", null);
        }

        return false;
    }

    #endregion


    #endregion




    #region W33
    /// <summary>
    /// Puts Sara and Butter on the trip for week 33. It attaches both trip effects to the inn and
    /// marks both staff as in use for the duration of the Sara effect.
    /// </summary>
    private void SInnE_diagW33_S_01_P()
    {
        string[] mseNames = new string[2] { "mse_noSkill_OnTrip_Sara_w33", "mse_noSkill_OnTrip_Butter_w33" };
        
        // 사라, 버터 차량 탑승 효과
        InnManagerOnStage.Instance.AttachSupEffectByMSE(mseNames[0]);
        InnManagerOnStage.Instance.AttachSupEffectByMSE(mseNames[1]);

        MoveSkillEffectData mseTarget1 = TableDataManager.Instance.FindMoveSkillEffectData(mseNames[0]);
        // Falls back to 15 turns when the Sara effect data is missing, and the fallback is logged.
        // Butter gets the same duration as Sara.
        int turnDuration = mseTarget1?.supDuration ?? 15;
        if (mseTarget1 == null)
        {
            Debug.Log(string.Format("Cannot Find MSE Data - {0} / duration-{1}", mseNames[0], turnDuration));
        }

        WorkerManager.Instance.SetUsingStateStaff(WorkerType.SARA, turnDuration);
        WorkerManager.Instance.SetUsingStateStaff(WorkerType.BUTTER, turnDuration);
    }



    /// <summary>
    /// After units enter the inn, humanWizardU01 plays the mountain event 07m and frogU01 plays the
    /// seaside event 07s. If both visit, the wizard wins.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek33()
    {
        var innVisits = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
        if (innVisits?.Exists(x => x.UName == "humanWizardU01") == true)
        {
            return ApplyInnEventsOnStage("w33_stage_07m", null);
        }
        else if (innVisits?.Exists(x => x.UName == "frogU01") == true)
        {
            return ApplyInnEventsOnStage("w33_stage_07s", null);
        }

        return false;
    }

    #endregion


    #region W34
    /// <summary>
    /// Entering the lobby from the attic always plays w34_lobby_02 and returns its result.
    /// </summary>
    private bool CheckEvent_EnterLobbyFromAtticForWeek34()
    {
        return ApplyInnEventsOnIntermission("w34_lobby_02", null);
    }

    /// <summary>
    /// Leaving room management is blocked until both level-1 suites, suite11M and suite11S, are
    /// owned or bought. While one is missing it shows w34_lobby_02A and returns that call's result.
    /// </summary>
    private bool HasRestrictionByTutorialAtExitManageInnForWeek34()
    {
        if (InnTileManager.Instance.IsOwnedOrBought("suite11M_lv1") == false || InnTileManager.Instance.IsOwnedOrBought("suite11S_lv1") == false)
        {
            return ApplyInnEventsOnIntermission("w34_lobby_02A", null);
        }

        return false;
    }

    /// <summary>
    /// Stage start uses the same suite requirement as leaving room management.
    /// </summary>
    private bool HasRestrictionStartingStageByTutorialForWeek34()
    {
        return HasRestrictionByTutorialAtExitManageInnForWeek34();
    }

    private void SInnE_diagW34_LB02_E()
    {
        if (InnLobbyView.Instance.manageInn.IsOpened == false)
        {
            SInnE_HighligntManageRooms();
        }
    }

    /// <summary>
    /// Opens the room manager highlight if needed, then points at tile position 11 in both camps.
    /// </summary>
    private void SInnE_diagW34_LB02A_E()
    {
        if (InnLobbyView.Instance.manageInn.IsOpened == false)
        {
            SInnE_HighligntManageRooms();
        }

        InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, 11);
        InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 11);
    }

    /// <summary>
    /// Checks inn visitors in a fixed order and plays the event for the first match only:
    /// humanWizardU01 gives M1, mosquitoU01 gives M2, frogU01 gives S1 and humanWizardU02 gives S2.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek34()
    {
        var innVisits = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
        if (innVisits?.Exists(x => x.UName == "humanWizardU01") == true)
        {
            return ApplyInnEventsOnStage("w34_stage_02_M1", null);
        }
        else if (innVisits?.Exists(x => x.UName == "mosquitoU01") == true)
        {
            return ApplyInnEventsOnStage("w34_stage_02_M2", null);
        }
        else if (innVisits?.Exists(x => x.UName == "frogU01") == true)
        {
            return ApplyInnEventsOnStage("w34_stage_01_S1", null);
        }
        else if (innVisits?.Exists(x => x.UName == "humanWizardU02") == true)
        {
            return ApplyInnEventsOnStage("w34_stage_01_S2", null);
        }

        return false;
    }

    /// <summary>
    /// The end of w34_stage_01 starts w34_stage_03.
    /// </summary>
    private void SInnE_diagW34_S_01_E()
    {
        ApplyInnEventsOnStage("w34_stage_03", null);
    }

    #endregion


    #region W35
    /// <summary>
    /// Reserves the speed-up effect on the seaside spawn data of the moody character, so the effect
    /// is applied when that character spawns. Assumes both the spawn data and the effect data are
    /// found.
    /// </summary>
    private void SInnE_W35_S_00_E()
    {
        CharacterSpawnData refSpawnData = SpawnManager.Instance.FindCharSpawnDataWithUNameOnTable(_charUName_moody, CampType.SEASIDE);
        MoveSkillEffectData mseData = TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_SpeedUp2");
        refSpawnData.ReserveMSEDataWhenSpawn(mseData);
    }

    private void SInnE_diagW35_S_05A1_E()
    {
    }

    private void SInnE_diagW32_S_05_QF_E()
    {
    }


    /// <summary>
    /// Game-over hook for week 35. It opens the quest-failure popup for goal_t09s03_1.
    /// </summary>
    private void SInnE_diagW35_S_05_GO_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");

        Quest refQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t09s03_1");
        GameOverPopup.Instance.ShowWhenQuestFails(refQuest);
    }

    /// <summary>
    /// The quest-success and quest-failure hooks both branch on w35_stage_05b1: the b variants play
    /// when it has occurred, and the ac variants otherwise.
    /// </summary>
    private void SInnE_W35_S_06_QS_E()
    {
        if (StageManager.Instance.IsOccuredEvent("w35_stage_05b1"))
        {
            ApplyInnEventsOnStage("w35_stage_06_QSb", null);
        }
        else
        {
            ApplyInnEventsOnStage("w35_stage_06_QSac", null);
        }
    }

    private void SInnE_W35_S_06_QF_E()
    {
        if (StageManager.Instance.IsOccuredEvent("w35_stage_05b1"))
        {
            ApplyInnEventsOnStage("w35_stage_06_QFb", null);
        }
        else
        {
            ApplyInnEventsOnStage("w35_stage_06_QFac", null);
        }
    }

    /// <summary>
    /// Picks the closing event from the quest result: w35_stage_06_QS having occurred gives 07a,
    /// and anything else gives 07b.
    /// </summary>
    private void SInnE_W35_S_07_E()
    {
        if (StageManager.Instance.IsOccuredEvent("w35_stage_06_QS"))
        {
            ApplyInnEventsOnStage("w35_stage_07a", null);
        }
        else
        {
            ApplyInnEventsOnStage("w35_stage_07b", null);
        }
    }


    /// <summary>
    /// W35 전투 중 상황에 따른 연출
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek35()
    {
        // Active from turn 9, and only when gary or moody is battle-ready.
        if (StageManager.Instance.TurnCount <= 8)
        {
            return false;
        }

        var allUnits = CharacterManager.Instance.GetBattleReadyCharacters;

        if (allUnits.Exists(x => x.UName == _charUName_gary || x.UName == _charUName_moody) == false)
        {
            return false;
        }

        // With no usable battle skill, 02a plays the first time. After 02a or 02c has occurred,
        // only EASY difficulty repeats the hint as 02b, and other difficulties fall through to
        // false. With a usable skill, 02c plays.
        if (SkillManager.Instance.HasUsableBattleSkill == false)
        {
            if (StageManager.Instance.IsOccuredEvent("w35_stage_02a") == true || StageManager.Instance.IsOccuredEvent("w35_stage_02c") == true)
            {
                if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY)
                {
                    return ApplyInnEventsOnStage("w35_stage_02b", null);
                }
            }
            else
            {
                return ApplyInnEventsOnStage("w35_stage_02a", null);
            }
        }
        else
        {
            return ApplyInnEventsOnStage("w35_stage_02c", null);
        }

        return false;
    }


    /// <summary>
    /// Shows w35_stage_05c when gary is ready to enter without a battle, but returns false in every
    /// case, so the move is never blocked.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek35()
    {
        if (CharacterManager.Instance.HasReadyToEnterWithoutBattle(_charUName_gary) == true)
        {
            ApplyInnEventsOnStage("w35_stage_05c", null);
        }

        return false;
    }
    #endregion


    #region 전투

    /// <summary>
    /// When the battle window opens, plays w35_stage_03 while goal_t09s03_4 is in progress and gary
    /// is in the battle.
    /// </summary>
    private bool CheckEvent_OnBattleWindowInitForWeek35()
    {
        if (QuestManager.Instance.IsInProgressQuest("goal_t09s03_4") == false)
        {
            return false;
        }

        if (BattleManager.Instance.HasUnitOnBattleByUName(_charUName_gary) == false)
        {
            return false;
        }

        return ApplyInnEventsOnStage("w35_stage_03", null);
    }



    /// <summary>
    /// After w35_stage_03, with gary in battle, rejects certain battle skill reservations by
    /// playing w35_stage_04c. A null skill, or any skill outside the listed groups, is allowed.
    /// </summary>
    private bool CheckUnReservableBattleSkillWithEventForWeek35(BattleSkill selectSkill, CampType selectCamp)
    {
        if (StageManager.Instance.IsOccuredEvent("w35_stage_03") == false)
        {
            return false;
        }

        if (BattleManager.Instance.HasUnitOnBattleByUName(_charUName_gary) == false)
        {
            return false;
        }

        if (selectSkill == null)
        {
            return false;
        }

        bool isPair = false;

        // Guard and engage count as a pair only when aimed at the mountain camp, and clean counts
        // for any camp. A pair shows the dialogue and rejects the reservation.
        switch (selectSkill.GroupID)
        {
            case (int)SkillGroup.B_I_GUARD:
            case (int)SkillGroup.B_L_ENGAGE:
                if (selectCamp == CampType.MOUNTAIN)
                {
                    isPair = true;
                }
                break;
            case (int)SkillGroup.B_L_CLEAN:
                isPair = true;
                break;
            default:
                break;
        }

        if (isPair == false)
        {
            return false;
        }

        return ApplyInnEventsOnStage("w35_stage_04c", null);
    }
    #endregion
}
