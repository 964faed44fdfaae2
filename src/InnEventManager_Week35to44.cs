/*
 * Holds the week 35 to 44 story hooks of the inn: checks that decide whether a battle start, move
 * execution, phase step or battle end should run a scripted stage event, handlers that run when a
 * dialog event starts or ends, and per-week overrides for visitor room type, facility use, vacancy
 * and pick priority. Most checks read shared singletons (StageManager, BattleManager,
 * QuestManager, CharacterManager, SkillManager). When their conditions match, they call
 * ApplyInnEventsOnStage with an event key and often return its result. Several checks depend on
 * events already recorded through IsOccuredEvent, so event order within a week matters: the week
 * 35 end-of-battle check picks its branch from whether "w35_stage_04a" was applied at battle
 * start. Skill bans are usually paired with an inn support effect given the same turn count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 각 Callback에 대해, 객체 종류(GameObject, InnNPC, InnEntity, InnTile, InnTileManager 등)에 대한 별도의 처리 코드를 작성해야 할 수도 있다.
/// </summary>
public partial class InnEventManager
{
    #region Week 35

    /// <summary> 
    /// 조건: 해당 스테이지를 플레이한 적이 있음
    /// </summary>
    private bool CheckUnavailableStartBattleWithEventForWeek35()
    {
        // Every later step of this check needs "w35_stage_03" to be recorded on the stage; before
        // that it returns false and applies no week 35 event.
        bool hasClearedVersionArchive = StageManager.Instance.IsOccuredEvent("w35_stage_03");

        if (!hasClearedVersionArchive) return false;

        // Without Gary in the battle the check stops here.
        bool isGaryInBattle =
            BattleManager.Instance.HasUnitOnBattleByUName(_charUName_gary);
        // 전투 참여하지 않는 것으로 처리
        if (!isGaryInBattle)
            return false;

        // This is the battle skill the player reserved for the coming battle; null means none was
        // chosen.
        BattleSkill curReservedSkill = SkillManager.Instance.CurReservedPlayerBattleSkill;
        // Cond: 전투 스킬을 활성화하지 않음
        if (curReservedSkill == null)
        {
            // With no skill reserved, "w35_stage_04b" is applied but false is still returned.
            // Because "w35_stage_04a" is not recorded on this path, the end-of-battle check later
            // takes its mountain branch.
            ApplyInnEventsOnStage("w35_stage_04b");
            return false;
        }

        // Cond: Exists an active skill
        int battleSkillGroupID = curReservedSkill.GroupID;

        // Only the engage and clean groups count as aggressive; any other group goes on to the
        // guard check.
        bool isAggressiveSkill =
            battleSkillGroupID == (int)SkillGroup.B_L_ENGAGE ||
            battleSkillGroupID == (int)SkillGroup.B_L_CLEAN;

        // The method returns true in only two cases: an aggressive skill whose camp is not
        // SEASIDE, and a guard skill. Every other path returns false.
        if (isAggressiveSkill)
        {
            // Applying "w35_stage_04a" here is what later sends
            // CheckEvent_BeforeEndBattleOnStoryForWeek35 into its seaside branch.
            bool isGaryAgainstSea = curReservedSkill.RelatedCamp == CampType.SEASIDE;
            if (isGaryAgainstSea)
            {
                ApplyInnEventsOnStage("w35_stage_04a");
                return false;
            }
            else
            {
                // An aggressive skill related to any camp other than SEASIDE returns true and
                // applies no event.
                return true;
            }
        }

        // A guard skill always blocks the battle, with no event applied.
        bool isCounterSkill = battleSkillGroupID == (int)SkillGroup.B_I_GUARD;
        if (isCounterSkill)
        {
            return true;
        }

        // 이벤트, 전투 시작
        return false;
    }

    /// <summary>
    /// 조건: 배틀 끝날 때 게리와 인형의 사망 여부에 따라 결과 구분.
    /// </summary>
    private bool CheckEvent_BeforeEndBattleOnStoryForWeek35()
    {
        // The gate is the same "w35_stage_03" event used by the battle-start check, so neither
        // week 35 battle hook acts before it.
        bool garyWasOccurredOnMap = StageManager.Instance.IsOccuredEvent("w35_stage_03");
        if (!garyWasOccurredOnMap) return false;

        // The dead list is only searched for two exact names, so duplicates in it do not change
        // either flag.
        var deadUNames = BattleManager.Instance.DeadUNames;
        bool garyIsDeadOrMad = deadUNames.Exists(x => x == _charUName_gary);
        bool moodyIsDeadOrMad = deadUNames.Exists(x => x == _charUName_moody);

        // Cond: 전투 미참여
        bool garyNonBattle = !BattleManager.Instance.AllBTCharacters.Exists(x => (x.Body?.UName ?? "") == _charUName_gary) &&
            !garyIsDeadOrMad;
        // Gary counts as absent only when no battle character's Body carries his UName and he is
        // not among the dead. A null Body maps to an empty name, so it never matches.
        if (garyNonBattle)
        {
            Debug.Log("게리는 사망도 안했고 생존도 안함. 전투 미참여 의미");
            return false;
        }
        // Cond: 전투에 참여함

        bool setOnSeaside = StageManager.Instance.IsOccuredEvent("w35_stage_04a");

        // Cond: 연안(게리 쪽) 대응 전투 진입
        if (setOnSeaside)
        {
            // Cond: 승리자 연안
            bool seasideVictory = BattleManager.Instance.WinnerCamp == CampType.SEASIDE;
            // The seaside branch applies an ending only if the seaside camp won; any other winner
            // ends the check with false.
            if (!seasideVictory) return false;

            // The two death flags pick one of four events. Gary alive and Moody dead gives 05a2,
            // both dead gives 05a4, Gary dead and Moody alive gives 05a3, and both alive gives
            // 05a1. The method returns whatever ApplyInnEventsOnStage reports.
            if (garyIsDeadOrMad == false && moodyIsDeadOrMad == true)
            {
                bool isDoneDeadEvent = ApplyInnEventsOnStage("w35_stage_05a2");
                return isDoneDeadEvent;
            }
            else if (garyIsDeadOrMad == true && moodyIsDeadOrMad == true)
            {
                bool isDoneMadEvent = ApplyInnEventsOnStage("w35_stage_05a4");
                return isDoneMadEvent;
            }
            else if (garyIsDeadOrMad == true && moodyIsDeadOrMad == false)
            {
                bool isBreakPointSeaEnding = ApplyInnEventsOnStage("w35_stage_05a3");
                return isBreakPointSeaEnding;
            }
            else
            {
                bool isNormalSeaEnding = ApplyInnEventsOnStage("w35_stage_05a1");
                return isNormalSeaEnding;
            }
        }

        // Cond: 산악(인형 쪽) 대응 전투 진입
        else
        {
            // The mountain branch covers every case where "w35_stage_04a" was not recorded,
            // including no skill reserved. It has no winner check and uses the same four-way
            // mapping with the b suffix.
            if (garyIsDeadOrMad == false && moodyIsDeadOrMad == true)
            {
                bool isDoneMoodyDeadEvent = ApplyInnEventsOnStage("w35_stage_05b2");
                return isDoneMoodyDeadEvent;
            }
            else if (garyIsDeadOrMad == true && moodyIsDeadOrMad == true)
            {
                bool isDoneGaryMoodyMadEvent = ApplyInnEventsOnStage("w35_stage_05b4");
                return isDoneGaryMoodyMadEvent;
            }
            else if (garyIsDeadOrMad == true && moodyIsDeadOrMad == false)
            {
                bool isBreakPointMountainEnding = ApplyInnEventsOnStage("w35_stage_05b3");
                return isBreakPointMountainEnding;
            }
            else
            {
                bool isNormalMountainEnding = ApplyInnEventsOnStage("w35_stage_05b1");
                return isNormalMountainEnding;
            }
        }

    }

    /// <summary> 조건: 밤에 게리가 숙박중 </summary>
    private bool CheckEvent_OnEnter_ResultForWeek35()
    {
        // Only the NIGHT period can trigger this event.
        PeriodOfDay nowPeriod = StageManager.Instance.CurPeriodOfDay;
        if (nowPeriod != PeriodOfDay.NIGHT)
        {
            return false;
        }

        // Cond: 게리가 숙박중
        bool garyStayingOnInn = CharacterManager.Instance.HasStayingCharacter(_charUName_gary, true);
        if (garyStayingOnInn == false)
        {
            return false;
        }

        // The result of applying "w35_stage_07" is passed back, so the caller sees false when the
        // event did not run.
        bool isDone = ApplyInnEventsOnStage("w35_stage_07");
        return isDone;
    }
    #endregion

    #region Week 36

    /// <summary>
    /// Returns a room type code for a visitor. Each precondition that fails returns 99: the visitor
    /// must be seaside, the day must be 3, and quest "goal_t09s03_1" must not be succeeded.
    /// </summary>
    private int GetRoomTypeForSpecialGuestWeek35(CharacterInStage visitor)
    {
        if (visitor.Camp != CampType.SEASIDE) return 99;
        if (StageManager.Instance.DayCount != 3) return 99;
        if (QuestManager.Instance.IsSucceededQuest("goal_t09s03_1")) return 99;

        // These count the seaside suite rooms on the board that are not full; the next count does
        // the same for deluxe rooms.
        int spacesAvailableOnSeaside_suite =
            InnTileManager.Instance.AllRoomTilesOnBoard.FindAll(x =>
            x.BelongingCamp == CampType.SEASIDE && x.RoomType == RoomType.SUITE && !x.IsFull).Count;

        int spacesAvailableOnSeaside_deluxe =
            InnTileManager.Instance.AllRoomTilesOnBoard.FindAll(x =>
            x.BelongingCamp == CampType.SEASIDE && x.RoomType == RoomType.DELUXE && !x.IsFull).Count;

        Debug.LogFormat("$$$ {0} 여관 입장: 현재 고급객실 빈 방 {1}, 호화객실 빈 방 {2}",
            visitor.CharName, 
            spacesAvailableOnSeaside_deluxe,
            spacesAvailableOnSeaside_suite
            );
        // Worked cases: a w32_1gr visitor gets 3 when at least one seaside suite is free,
        // otherwise 2. A w32_2md visitor gets 2 only if a deluxe room is free, otherwise 99. Any
        // other visitor who does not want a suite gets 1 when two or fewer deluxe rooms are free
        // (for example 2 free gives 1, 3 free gives 99).
        if (visitor.UName == _charUName_w32_1gr)
        {
            if (spacesAvailableOnSeaside_suite >= 1) return 3;
            else return 2;
        }
        else if (visitor.UName == _charUName_w32_2md)
        {

            if (spacesAvailableOnSeaside_deluxe >= 1) return 2;
            else return 99;
        }
        // 고급, 호화 객실 선호 판정
        else
        {
            if (visitor.WantSuite == true) return 99;
            else if (spacesAvailableOnSeaside_deluxe <= 2) return 1;
            else return 99;
        }
    }
    #region schedule
    
    /// <summary>
    /// Sets up week 36. It queues move-skill effects on the seaside spawn data of Gary and Anise so
    /// they take hold when those characters spawn. It then attaches two no-trip inn effects and
    /// disables the busker and promote move skills, all for the same 8 turns, and refreshes the
    /// skill cards last.
    /// </summary>
    private void SInnE_W36_S_01_E()
    {
        // Both spawn entries are dereferenced below without a check, so Gary and Anise must be
        // present in the seaside spawn table.
        CharacterSpawnData garySpawnData = SpawnManager.Instance
            .FindCharSpawnDataWithUNameOnTable(_charUName_gary, CampType.SEASIDE);
        CharacterSpawnData aniseSpawnData = SpawnManager.Instance
            .FindCharSpawnDataWithUNameOnTable(_charUName_anise, CampType.SEASIDE);
        MoveSkillEffectData duration1NotUseData =
            TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_SpeedDown2");
        MoveSkillEffectData subNarrationData =
            TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_wantSuite");
        garySpawnData.ReserveMSEDataWhenSpawn(duration1NotUseData);
        aniseSpawnData.ReserveMSEDataWhenSpawn(subNarrationData);

        int availableTurnCountAtPresent = 8;
        InnManagerOnStage.Instance.AttachSupEffectForNoTripByMSE(
            "mse_noSkill_innNoPromote", availableTurnCountAtPresent);
        InnManagerOnStage.Instance.AttachSupEffectForNoTripByMSE(
            "mse_noSkill_innNoBusker", availableTurnCountAtPresent);

        List<MoveSkill> garyAniseTripSkills = SkillManager.Instance.MoveSkills.FindAll(x =>
            x.GroupID == (int)SkillGroup.M_L_BUSKER || x.GroupID == (int)SkillGroup.M_L_PROMOTE);

        foreach (var skill in garyAniseTripSkills)
        {
            skill.BeToNotUse(availableTurnCountAtPresent);
        }

        // The card UI is refreshed after BeToNotUse has run on every matching skill, so the cards
        // show the disabled state.
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    private void SInnE_W36_S_03_E()
    {
        // Unlocks a gallery CG by its numeric ID.
        SInnE_UnlockGalleryCG(799025);

        int curTurn = StageManager.Instance.TurnCount;
        // Both quests are queued for the next turn, not the current one: on turn 4 they are added
        // for turn 5.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t09s04_2", curTurn+1);
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t09s04_4", curTurn + 1);

        // The turns left in the day are the periods after the current one, up to NIGHT.
        int mseRemainingTurn = (int)PeriodOfDay.NIGHT - (int)StageManager.Instance.CurPeriodOfDay;
        // When the current period is already NIGHT, the computed duration is 0.
        InnManagerOnStage.Instance.AttachSupEffectForNoTripByMSE(
            "mse_noSkill_innRental_sea", mseRemainingTurn);
    }

    private void SInnE_W36_S_04_E()
    {
    }

    /// <summary>
    /// Gives (true, null) for the five week 36 story characters and (false, null) for everyone
    /// else. The second element is null in both cases.
    /// </summary>
    private (bool, string) GetFacilityIDToWant_ByStoryForWeek36(CharacterInStage visitor)
    {
        if (visitor.UName == _charUName_anise || 
            visitor.UName == _charUName_w36_2hw ||
            visitor.UName == _charUName_w36_3lz ||
            visitor.UName == _charUName_gary ||
            visitor.UName == _charUName_moody)
        {
            return (true, null);
        }
        else
        {
            return (false, null);
        }
    }

    /// <summary>
    /// Busker and promote move skills are the two banned groups handled here. Each one logs the
    /// remaining turns of its own no-trip effect when that effect exists, then applies its
    /// explanation event and returns that result. Any other group returns false with no event.
    /// </summary>
    private bool CheckEvent_AfterTryToExecuteBannedSkillOnStoryOnWeek36(
        bool isOnMovePhase, int groupID)
    {
        if (groupID == (int)SkillGroup.M_L_BUSKER)
        {
            SupportEffect noTripSupFx = 
                InnManagerOnStage.Instance.SupFXsOnInn.Find(x => x.SupType == SupportType.I_NOTRIP_SARA);
            if (noTripSupFx != null)
            {
                Debug.LogFormat("사라 출장 금지: {0}턴 남음", noTripSupFx.RemainedTurn);
            }
            bool isDoneSword = ApplyInnEventsOnStage("w36_stage_00sr");
            return isDoneSword;
        }
        else if (groupID == (int)SkillGroup.M_L_PROMOTE)
        {
            SupportEffect noTripSupFx =
                InnManagerOnStage.Instance.SupFXsOnInn.Find(x => x.SupType == SupportType.I_NOTRIP_BAMI);
            if (noTripSupFx != null)
            {
                Debug.LogFormat("밤이 출장 금지: {0}턴 남음", noTripSupFx.RemainedTurn);
            }
            bool isDoneMadness = ApplyInnEventsOnStage("w36_stage_00bm");
            return isDoneMadness;
        }

        return false;
    }

    /// <summary>
    /// This first step runs before the no-trip test below, so the battle exception can be set even
    /// when the method later returns false. It needs quest "goal_t09s04_2" in progress and mountain
    /// characters ready to enter without battle.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek36()
    {
        if (QuestManager.Instance.IsInProgressQuest("goal_t09s04_2") &&
            CharacterManager.Instance.HasReadyToEnterWithoutBattle(CampType.MOUNTAIN))
        {
            CharacterManager.Instance.SetBeInBattleExceptionForStoryEvent();
        }


        // Everything after this depends on Sara's no-trip support effect being present on the inn;
        // without it the method returns false.
        bool luckyPunchSupFx =
            InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_NOTRIP_SARA);
        
        if (luckyPunchSupFx)
        {
            List<HappeningCase> reservedCases = HappeningCaseManager.Instance.GetReservedHpnCasesWithNeedTripItem();
            // 예약된 출장이 없을 때
            if (reservedCases == null || reservedCases.Count == 0) return false;
            
            // Keeps only the reserved happenings that cost Sara or Bami. These are the ones whose
            // buttons get highlighted later.
            List<HappeningCase> reservedCasesWithTripItem = reservedCases.FindAll(
                x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0 ||
                x.CurReservedHpnItem.GetTargetCostValue(CostType.BAMI) > 0 );
            if (reservedCasesWithTripItem == null || reservedCasesWithTripItem.Count == 0) return false;

            bool isDoingTutorial = false;
            // Sara takes priority. If any reserved case costs Sara, only "w36_stage_00sr" is
            // applied. Otherwise a Bami cost applies "w36_stage_00bm".
            bool existCaseForSara = reservedCases.Exists(
                x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0);
            if (existCaseForSara == true)
            {
                ApplyInnEventsOnStage("w36_stage_00sr");
                isDoingTutorial = true;
            }
            else
            {
                bool existCaseForMad =
                    reservedCases.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.BAMI) > 0);                    
                if (existCaseForMad == true)
                {
                    ApplyInnEventsOnStage("w36_stage_00bm");
                    isDoingTutorial = true;
                }
            }

            // 출장 외출 유도
            if (isDoingTutorial == true)
            {
                // Each trip happening gets its button highlighted by UName, and true is then
                // returned to the caller.
                for (int i = 0; i < reservedCasesWithTripItem.Count; i++)
                {
                    StageView.Instance.HighlightButtonsForTutorial(
                        (int)DoubleCardType.HAPPENING, reservedCasesWithTripItem[i].UName , true);
                }
                
                return true;
            }

            return false;
        }
        return false;
    }

    // 턴종료 직전에 호출
    private bool CheckEventTriggerOnly_OnQuit_MoveForWeek36()
    {
        // On day 2 with quest "goal_t09s04_4" in progress, the quest is cleared when the special
        // staff move skill has no skill tile (its camp resolves to NONE). That is the only path
        // that returns true.
        if (StageManager.Instance.DayCount == 2 &&
            QuestManager.Instance.IsInProgressQuest("goal_t09s04_4"))
        {

            MoveSkill specialStaffSkill =
                SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_N_SPECIALSTAFF);
            // A missing tile gives null, and the null-conditional plus ?? turns it into
            // CampType.NONE instead of throwing.
            CampType personalTV_camp = StageManager.Instance.skillTileMap.FindSkillTile(specialStaffSkill)?.Camp ?? CampType.NONE;
            if (personalTV_camp == CampType.NONE) 
            {
                QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t09s04_4");
                return true; 
            }
        }
        return false;
    }

    /// <summary>
    /// Returns (-1, -1) when it is not day 2, or when the seaside test fails. That test reads the
    /// first candidate's camp, and reads the camp argument only when the list is empty. Anise among
    /// the candidates gives (1, 4); otherwise the result is (0, 0). For example, an empty list with
    /// camp SEASIDE on day 2 yields (0, 0).
    /// </summary>
    private (int, int) GetSpecCountVacancyBySpecaiGuestWeek36(List<CharacterInStage> candidates,
        CampType camp = CampType.NONE)
    {
        if (StageManager.Instance.DayCount != 2) return (-1, -1);
        if (candidates.Count > 0)
        {
            if (candidates[0].Camp != CampType.SEASIDE) return (-1, -1);
        }
        else if (camp != CampType.SEASIDE) return (-1, -1);

        int wdayNormalVacancy = InnManagerOnStage.Instance.CampStat_Sea.CountVacancy_Common;
        int wdaySuiteVacancy = InnManagerOnStage.Instance.CampStat_Sea.CountVacancy_Suite;

        bool existsAnise = candidates.Exists(x => x.UName == _charUName_anise);
        if (existsAnise) {
            return (1, 4);
        }

        return (0, 0);
    }
    /// <summary>
    /// Gives priority 100 to the same five story UNames that GetFacilityIDToWant_ByStoryForWeek36
    /// accepts, and 0 to all others.
    /// </summary>
    private int GetPriorityForPickVisitorsOnStoryWeek36(string uName)
    {
        if (uName == _charUName_anise ||
            uName == _charUName_w36_2hw ||
            uName == _charUName_w36_3lz ||
            uName == _charUName_gary ||
            uName == _charUName_moody)
        {
            return 100;
        }
        return 0;
    }

    #endregion

    
    /// <summary>
    /// Returns 99 for every visitor.
    /// </summary>
    private int GetRoomTypeForSpecialGuestWeek36(CharacterInStage visitor)
    {
        return 99;
    }

    #endregion

    #region Week 36: Gary & Anise

    /// <summary>
    /// 단일 조건: 에니즈 호송팀이 체류 중이고, 여관 입장 페이즈에서 퇴짜가 발생했을 때
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek36()
    {
        // This reaction is limited to day 2.
        if (StageManager.Instance.DayCount != 2) return false;

        List<CharacterInStage> stayingVisitors =
            CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
        // A null staying list is treated like a list without the w36_2hw escort, through the ??
        // false.
        if (!(stayingVisitors?.Exists(x => x.UName == _charUName_w36_2hw) ?? false))
        {
            return false;
        }

        Phase currentPhase = PhaseManager.Instance.CurrentPhase;
        // GetType equality accepts only Phase_EnterInn itself, not a type derived from it.
        if (currentPhase.GetType() != typeof(Phase_EnterInn)) return false;
        Phase_EnterInn enterInnPhase = (Phase_EnterInn)currentPhase;
        // Cond: 에니즈 감지로 퇴짜맞음
        if (enterInnPhase.OccurRejectCamp != CampType.NONE)
        {
            // The event result is ignored; this method returns false on every path.
            ApplyInnEventsOnStage("w36_stage_03a");
        }
        return false;
    }

    /// <summary> 
    /// 애니스가 체류 중일 때, 밤에만 발동
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek36()
    {
        // Cond: 애니스가 체류지에 머무르지 않음
        bool aniseStaying = CharacterManager.Instance.HasStayingCharacter(_charUName_anise, true);
        if (aniseStaying == false) return false;

        // At night the quest states are settled first: "goal_t09s04_2" is cleared and
        // "goal_t09s04_4" is failed, each only if still in progress, and spines are switched off.
        // Only then is "w36_stage_06" applied and its result returned.
        if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
        {
            if (QuestManager.Instance.IsInProgressQuest("goal_t09s04_2") )
            {
                QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t09s04_2");
            }
            StageManager.Instance.SetSpinesForEvent(false);
            if (QuestManager.Instance.IsInProgressQuest("goal_t09s04_4"))
            {
                QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t09s04_4");
            }

            bool isDone = ApplyInnEventsOnStage("w36_stage_06");
            return isDone;
        }
        else return false;
    }

    /// <summary>
    /// The branches are exclusive. When "goal_t09s04_1" is in progress but Anise is not in the
    /// battle, the method returns false without looking at "goal_t09s04_2".
    /// </summary>
    private bool CheckEvent_OnBattleWindowInitForWeek36()
    {
        if (QuestManager.Instance.IsInProgressQuest("goal_t09s04_1"))
        {
            if (BattleManager.Instance.HasUnitOnBattleByUName(_charUName_anise))
            {
                bool isDone = ApplyInnEventsOnStage("w36_stage_02_QF");
                return isDone;
            }
        }
        else if (QuestManager.Instance.IsInProgressQuest("goal_t09s04_2"))
        {
            // The battle object name is the two escort UNames joined by DIConstants.SeparatorChar.
            // It is created before the quest-fail event is applied.
            string contractedCharName = _charUName_w36_2hw + DIConstants.SeparatorChar + _charUName_w36_3lz;
            BattleWindow.Instance.CreateBattleObject(contractedCharName);

            bool isDone = ApplyInnEventsOnStage("w36_stage_04_QF");
            return isDone;
        }
        return false;
    }

    public bool ShowEventToAlertBattleOnWeek36()
    {
        // The alert runs only when GetCurDifficulty compares below 0.
        if (RecordDataManager.Instance.GetCurDifficulty >= 0) return false;

        // Only turns 5 to 8 pass: 4 and 9 are both excluded by the strict comparisons.
        if (!(StageManager.Instance.TurnCount > 4 && StageManager.Instance.TurnCount < 9)) return false;
        // Cond: 출전가능 애니스
        bool aniseIsBattleReady = CharacterManager.Instance.GetBattleReadyCharacters
            .Exists(x => x.UName == _charUName_anise);
        // A battle-ready Anise takes precedence; the quest-based alert is reached only when she is
        // not ready.
        if (aniseIsBattleReady)
        {
            bool isDone = ApplyInnEventsOnStage("w36_stage_02a");
            return isDone;
        }
        bool legolasAI = QuestManager.Instance.IsInProgressQuest("goal_t09s04_2");
        if (legolasAI)
        {
            bool isDone = ApplyInnEventsOnStage("w36_stage_04a");
            return isDone;
        }
        return false;
    }

    
    /// <summary>
    /// Returns the build ID of the facility a seaside visitor uses on day 2, or null when the camp
    /// or day differ. The two escorts get the literal "NOFACIL" in every period.
    /// </summary>
    private string GetUsingFacilBuildIDBySpecaiGuestWeek36(CharacterInStage visitor)
    {
        if (visitor.Camp != CampType.SEASIDE) return null;

        if (StageManager.Instance.DayCount != 2) return null;

        if (visitor.UName == _charUName_w36_2hw ||
            visitor.UName == _charUName_w36_3lz)
        {
            Debug.Log("호위 모험가들은 일단 숙소에 대기하는 것으로 표시한다. 추후, 숨김이 필요할 수도 있다.");
            return "NOFACIL";
        }

        PeriodOfDay curPeriod = StageManager.Instance.CurPeriodOfDay;

        // The row values are the stage rows of the facilities; each lookup is on the seaside camp.
        sbyte talohElevatorStgRow = 0;
        sbyte talohAerialStgRow = 1;
        sbyte talohSeafrontVillageStgRow = 2;
        sbyte talohSeaCoffeeDailyStgRow = 3;
        sbyte talohTangoPartyStgRow = 5;
        // Mapping by period: at MIDDAY Anise and Gary get row 0 and Moody row 3; at EVENING Anise
        // and Gary get row 5 and Moody row 2; at NIGHT all three get row 1. Other visitors fall
        // through to null, and any other period hits the default null.
        switch (curPeriod)
        {
            case PeriodOfDay.MIDDAY:
                if (visitor.UName == _charUName_anise ||
            visitor.UName == _charUName_gary)
                {
                    // The found tile is dereferenced directly, so each used row must hold a
                    // facility on the seaside camp.
                    return InnTileManager.Instance.FindFacilTileAtStage(talohElevatorStgRow, (int)CampType.SEASIDE).BuildID;
                }
                else if (visitor.UName == _charUName_moody)
                {
                    return InnTileManager.Instance.FindFacilTileAtStage(talohSeaCoffeeDailyStgRow, (int)CampType.SEASIDE).BuildID;
                }
                break;
            case PeriodOfDay.EVENING:
                if (visitor.UName == _charUName_anise ||
            visitor.UName == _charUName_gary)
                {
                    return InnTileManager.Instance.FindFacilTileAtStage(talohTangoPartyStgRow, (int)CampType.SEASIDE).BuildID;
                }
                else if (visitor.UName == _charUName_moody)
                {
                    return InnTileManager.Instance.FindFacilTileAtStage(talohSeafrontVillageStgRow, (int)CampType.SEASIDE).BuildID;
                }
                break;
            case PeriodOfDay.NIGHT:
                if (visitor.UName == _charUName_anise ||
                    visitor.UName == _charUName_gary)
                {
                    return InnTileManager.Instance.FindFacilTileAtStage(talohAerialStgRow, (int)CampType.SEASIDE).BuildID;
                }
                else if (visitor.UName == _charUName_moody)
                {
                    return InnTileManager.Instance.FindFacilTileAtStage(talohAerialStgRow, (int)CampType.SEASIDE).BuildID;
                }
                break;
            default:
                return null ;
        }
        return null;
    }

    /// <summary>
    /// Finds quest "goal_t09s04_1" by UName and opens the quest-failure game over popup for it.
    /// </summary>
    private void SInnE_diagW36_S_02_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest goal_SupportRequests = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t09s04_1");
        GameOverPopup.Instance.ShowWhenQuestFails(goal_SupportRequests);
    }
    
    /// <summary>
    /// Same as the previous handler, but for quest "goal_t09s04_2".
    /// </summary>
    private void SInnE_diagW36_S_04_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest goal_SupportRequests = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t09s04_2");
        GameOverPopup.Instance.ShowWhenQuestFails(goal_SupportRequests);
    }

    /// <summary>
    /// 판정 조건: 5 ~ 8턴 사이, 호송팀이 체류 중일 때
    /// </summary>
    private bool CheckEvent_OnExecute_ResultForWeek36()
    {
        // The escort check reads the current period's staying visitors, and a null list counts as
        // not staying.
        bool isDone = false;
        bool legolasExitPose =
                CharacterManager.Instance.FindVisitorsInStayingCurPeriod()?.
                Exists(x => x.UName == _charUName_w36_3lz) ?? false;
        // The turn window is inclusive here, turns 5 through 8, matching the alert window in
        // ShowEventToAlertBattleOnWeek36.
        if (StageManager.Instance.TurnCount <= 8 &&
            StageManager.Instance.TurnCount >= 5 &&
            legolasExitPose)
        {
            isDone = ApplyInnEventsOnStage("w36_stage_04");
        }
        return isDone;
    }
    #endregion

    #region Week 37: Gary & Anise

    /// <summary>
    /// The courier must be on the field, because Find's result is used directly. Its speed-down
    /// effect is forced first, and move paths are recalculated after the speed change.
    /// </summary>
    private void SInnE_diagW37_S_01_P()
    {
        CharacterManager.Instance.CurCharactersOnField
            .Find(x => x.UName == _charUName_courier01)
            .ActionController.InforceToAttachSupEffectsAndActiveByNoSkillMSE("mse_noSkill_SpeedDown1");
        SkillManager.Instance.ReCalculatePathForMoveSkill(false);

        // The same 4 turns are given to the promote ban and to the inn's no-promote effect.
        int turnForBannedSkill = 4;
        SkillManager.Instance.BanMoveSkillInDuration(SkillGroup.M_L_PROMOTE, turnForBannedSkill);
        InnManagerOnStage.Instance.AttachSupEffectByMSE(
            "mse_noSkill_innNoPromote", turnForBannedSkill);
    }

    /// <summary>
    /// Opens the quest-failure game over popup for quest "goal_t10s01_2".
    /// </summary>
    private void SInnE_diagW37_S_01_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest goal_SupportRequests = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t10s01_2");
        GameOverPopup.Instance.ShowWhenQuestFails(goal_SupportRequests);
    }

    private void SInnE_diagW37_S_02_P()
    {
        // Contraband stock depends on difficulty: EASY 20, NORMAL 25, HARD 30. Any other
        // difficulty value keeps the starting 20.
        int healthPoint = 20;
        switch (RecordDataManager.Instance.GetCurDifficulty)
        {
            case DifficultyType.EASY:
                healthPoint = 20;
                break;
            case DifficultyType.NORMAL:
                healthPoint = 25;
                break;
            case DifficultyType.HARD:
                healthPoint = 30;
                break;
        }
        InnManagerOnStage.Instance.AniseEventCon.StockUpContraband(healthPoint);
    }
    private void SInnE_diagW37_S_03_E()
    {
        // The Anise event UI is turned on before the first tutorial event is applied.
        StageView.Instance.SetEventControllerUIActive(true, CountEventType.ANISE_EVENT);
        ApplyInnEventsOnStage("w37_stage_T1");
    }

    private void SInnE_diagW37_S_04_E()
    {
        ApplyInnEventsOnStage("w37_stage_T2");
    }

    public bool ShowEventToAlertBattleOnWeek37()
    {
        // The alert needs difficulty below 0 and turn 5 or earlier.
        if (RecordDataManager.Instance.GetCurDifficulty >= 0) return false;
        if (StageManager.Instance.TurnCount > 5) return false;
        bool moodyIsBattleReady = CharacterManager.Instance.GetBattleReadyCharacters
            .Exists(x => x.UName == _charUName_moody);
        // Because && short-circuits, the event is applied only when Moody is battle-ready.
        return moodyIsBattleReady == true && ApplyInnEventsOnStage("w37_stage_01A");
    }

    #endregion

    #region Week 38: Gary & moody
    private void SInnE_diagW38_S_01_E()
    {
        ApplyInnEventsOnStage("w38_stage_T1");
    }

    private void SInnE_diagW38_T1_E()
    {
        ApplyInnEventsOnStage("w38_stage_01A");
    }


    private void SInnE_diagW38_S_01A_E()
    {
        // Highlights the happening card "hpn_specT10_orderTavern" as a tutorial prompt.
        StageView.Instance.HighlightButtonsForTutorial(
                (int)DoubleCardType.HAPPENING, 
                "hpn_specT10_orderTavern", true);
    }

    #endregion

    #region Week 39: Anise & Umbrella
    private bool CheckEvent_OnEnter_MoveForWeek38()
    {
        // The courier is looked up among the characters currently on the field; when it is absent,
        // the check returns false.
        CharacterInStage courier = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == _charUName_courier01);
        // 조건: 연안 호송팀이 없다.
        if (courier == null) return false;

        // Only a courier standing on row 1 triggers "w38_stage_T2".
        if (courier.TilePosition.row == 1)
        {
            bool isDone = ApplyInnEventsOnStage("w38_stage_T2");
            return isDone;
        }

        return false;
    }


    private void SInnE_diagW39_S_01_E()
    {
        ApplyInnEventsOnStage("w39_stage_T1");
    }

    private void SInnE_diagW39_T1_P()
    {
        // Tilts the camera to row 6; the next handler tilts it to row 5.
        CommonMethods.TiltCameraToRow(6);
    }

    private void SInnE_diagW39_T2_P()
    {
        CommonMethods.TiltCameraToRow(5);
    }


    /// <summary>
    /// Picks per-turn skill rows and a camp. Turn 1 gives (1, 5, 6, SEASIDE), turn 2 gives (1, 4,
    /// 5, MOUNTAIN), and every other turn gives zeros with NONE.
    /// </summary>
    public (int, int, int, CampType) SelectSkillRows_Week39()
    {
        int nowTurn = StageManager.Instance.TurnCount;
        if (nowTurn == 1) { return (1, 5, 6, CampType.SEASIDE); }
        else if (nowTurn == 2) { return (1, 4, 5, CampType.MOUNTAIN); }
        return (0, 0, 0, CampType.NONE);
    }


    #endregion Week39

    #region Week40: Anise,Umbrella, Intermission: 선택, 기후 이벤트

    private void SInnE_W40_S_GmE_E()
    {
        // Snowy weather on this turn selects "w40_stage_Gm2"; any other weather selects
        // "w40_stage_Gm1".
        if (WeatherManager.Instance.WeatherTypeOnThisTurn == WeatherType.SNOWY)
        {
            ApplyInnEventsOnStage("w40_stage_Gm2");
        }
        else
        {
            ApplyInnEventsOnStage("w40_stage_Gm1");
        }
    }

    private bool CheckEvent_OnEnter_ResultForWeek40()
    {
        // All three gates must pass: the day must be after 2, "goal_t10s04_4" must have failed,
        // and "w40_stage_Gm2" must not have occurred yet. The last gate stops Gm2 from running
        // again after the snowy path has already applied it.
        if (StageManager.Instance.DayCount <= 2) return false;
        if (QuestManager.Instance.IsFailedQuest("goal_t10s04_4") == false) return false;
        if (StageManager.Instance.IsOccuredEvent("w40_stage_Gm2")) return false;

        bool existsMountainStaying =
            CharacterManager.Instance.HasStayingCharactersMore_Camp(CampType.MOUNTAIN, 2);
        // Short-circuit again: the event is applied only when HasStayingCharactersMore_Camp
        // returns true for MOUNTAIN with 2.
        bool isDone = existsMountainStaying == true && ApplyInnEventsOnStage("w40_stage_Gm2");
        return isDone;
    }
    #endregion
    #region Week41: Anise,Umbrella, Intermission: 잠적 대응

    #region 인터미션
    private void SInnE_diagW41_S_01_E()
    {
        ApplyInnEventsOnStage("w41_stage_T1");
    }

    #endregion
    #region 스테이지 41

    #region Phase Setup
    private void SInnE_diagW41_S_05_E()
    {
        // CommonMethods.RemainedTurnOnWeek is used as the duration for both the promote ban and
        // the matching inn effect.
        int availableTurnCountAtPresent = CommonMethods.RemainedTurnOnWeek;
        SkillManager.Instance.BanMoveSkillInDuration(SkillGroup.M_L_PROMOTE, availableTurnCountAtPresent);
        InnManagerOnStage.Instance.AttachSupEffectByMSE(
            "mse_noSkill_innNoPromote_t11", availableTurnCountAtPresent);
    }

    private void SInnE_W41_S_06e_E()
    {
        // Once "w41_stage_06B" has occurred, "w41_stage_06" is not applied.
        if (StageManager.Instance.IsOccuredEvent("w41_stage_06B") == false)
        {
            ApplyInnEventsOnStage("w41_stage_06");
        }
    }
    #endregion
    #region 이벤트트리거
    private void SInnE_diagW41_S_06_E()
    {
        // Recovers staff AP tied to the promote skill group.
        CommonMethods.RecoverStaffAPByRequiredUseSkill((int)SkillGroup.M_L_PROMOTE, true);
    }

    private void SInnE_diagW41_S_03QS_E()
    {

        int curTurn = StageManager.Instance.TurnCount;
        // Quest "goal_t11s01_3" is queued for the next turn.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t11s01_3", curTurn + 1);

    }
    #endregion

    #region Callback
    private bool CheckUnavailableExecuteMoveWithEventForWeek41()
    {
        // The order matters. On turn 9 with no promote skill reserved and "w41_stage_06B" not yet
        // recorded, 06A is applied and true is returned; this is the only true path. Otherwise a
        // reserved work skill applies "w41_stage_04". Failing that, a reserved promote skill
        // applies 06B if "w41_stage_06e" has not occurred. Both later paths return false.
        if (CommonMethods.CurTurnCount == 9 &&
            SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_PROMOTE) == false &&
            StageManager.Instance.IsOccuredEvent("w41_stage_06B") == false)
        {
            ApplyInnEventsOnStage("w41_stage_06A");
            return true;
        }
        else if (SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_WORK))
        {
            ApplyInnEventsOnStage("w41_stage_04"); // 취재
        }
        // 취재에 종사하지 않고 사라 출장을 한 케이스
        else if (SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_PROMOTE)
            && StageManager.Instance.IsOccuredEvent("w41_stage_06e") == false)
        {
            ApplyInnEventsOnStage("w41_stage_06B");
        }

        return false;
    }


    #endregion
    #endregion

    #endregion 
    #region Week42: Anise,Umbrella | Intermission: 사라의 조퇴


    #region 인터미션
    private void SInnE_diagW42_S_01_P()
    {
        // The enter-inn row is shown before the promote ban and its inn effect are set for the
        // rest of the week.
        SInnE_ShowEnterInnRow();
        int availableTurnCountAtPresent = CommonMethods.RemainedTurnOnWeek;
        SkillManager.Instance.BanMoveSkillInDuration(SkillGroup.M_L_PROMOTE, availableTurnCountAtPresent);
        InnManagerOnStage.Instance.AttachSupEffectByMSE(
            "mse_noSkill_innNoPromote_t11", availableTurnCountAtPresent);
    }



    private void SInnE_diagW42_S_02A2_E()
    {
        // Applies "w42_stage_02A3".
        ApplyInnEventsOnStage("w42_stage_02A3");


    }

    private void SInnE_diagW42_S_02QS_E()
    {
        ApplyInnEventsOnStage("w42_stage_10");
    }


    private void SInnE_diagW42_S_03QF_E()
    {
    }

    private void SInnE_W42_S_07_E()
    {
        // Bans promote for 4 turns and resets the duration of the Sara no-trip support effect to
        // the same 4.
        int mseRemainingTurn = 4; 
        SkillManager.Instance.BanMoveSkillInDuration(SkillGroup.M_L_PROMOTE, mseRemainingTurn);
        InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_NoTrip_Sara_t11", mseRemainingTurn);
    }    

    private void SInnE_W42_S_08E_E()
    {
        // A staying "humanClericR02" selects "w42_stage_08a"; otherwise "w42_stage_08b" is
        // applied.
        bool existStaying = CharacterManager.Instance.HasStayingCharacter("humanClericR02", true);
        Debug.LogFormat("######## [Chap11 Test] 체버 팬이 체류 중인가? - {0}", existStaying);
        if (existStaying == true)
        {
            ApplyInnEventsOnStage("w42_stage_08a");
        }
        else
        {
            ApplyInnEventsOnStage("w42_stage_08b");
        }
    }
    #endregion

    #region Callback
    private bool CheckUnavailableExecuteMoveWithEventForWeek42()
    {
        int turnNow = CommonMethods.CurTurnCount;
        // Only turn 1 with CharacterManager.BeInBattle set triggers "w42_stage_02A2", and its
        // result is returned.
        if (turnNow == 1 &&
            CharacterManager.Instance.BeInBattle)
        {
            return ApplyInnEventsOnStage("w42_stage_02A2");
        }
        return false;
    }

    private bool CheckEvent_OnExecute_ResultForWeek42()
    {
        // Night only. On day 2 a succeeded "goal_t11s02_6" gives 08c. On day 3 a succeeded quest
        // gives 08a when 08c has not occurred and 08b when it has, and an unsucceeded quest gives
        // 08b. Every other combination returns false.
        if (CommonMethods.CurPeriod != PeriodOfDay.NIGHT) return false;
        int dayNow = CommonMethods.CurDayCount;
        bool isSucceededQuest_t11s02_06 = 
            QuestManager.Instance.IsSucceededQuest("goal_t11s02_6");
        if (dayNow == 2  && isSucceededQuest_t11s02_06)
        {
            return ApplyInnEventsOnStage("w42_stage_08c");
        }
        else if (dayNow == 3)
        {
            if (isSucceededQuest_t11s02_06 == true)
            {
                if (StageManager.Instance.IsOccuredEvent("w42_stage_08c") == false)
                {
                    return ApplyInnEventsOnStage("w42_stage_08a");
                }
                else return ApplyInnEventsOnStage("w42_stage_08b");
            }
            else
            {
                return ApplyInnEventsOnStage("w42_stage_08b");
            }
        }
        else return false;
    }




    #endregion
    #endregion

    #region Week43: Anise 턴제 체버 G-Y spawn Anise IE 악몽의 끝자락
    public bool IsFlockOnStage42
    {
        get
        {
            // True only outside free mode while the current week's stage number is 42.
            return !StageView.Instance.IsFreeMode && 
                StageManager.Instance.CurWeekInitData.stageNumber == 42;
        }
    }

    private void SInnE_W43_Lobby_01_E()
    {
        // The lobby variant comes from RecordDataManager's record of "w42_stage_08a" rather than
        // StageManager's.
        if (RecordDataManager.Instance.IsOccuredEvent("w42_stage_08a"))
        {
            ApplyInnEventsOnIntermission("w43_lobby_01a");
        }
        else
        {
            ApplyInnEventsOnIntermission("w43_lobby_01b");
        }
    }

    private void SInnE_W43_S_01_E()
    {
        // CommonMethods.IsSaraIndoor selects between the two opening events.
        if (CommonMethods.IsSaraIndoor)
        {
            // 조퇴 인정
            ApplyInnEventsOnStage("w43_stage_01a");
        }
        else
        {
            // 조퇴 미인정
            ApplyInnEventsOnStage("w43_stage_01b");
        }
    }
    #endregion

    #region Week44
    #region Intermission
    private void SInnE_diagW44_S_01_P()
    {
        SInnE_ShowSpawnRow();
    }
    private void SInnE_diagW44_S_01_E()
    {
        // The both-edge effect lasts for the remaining turns of the week and is attached before
        // "w44_stage_T1" is applied.
        int mseRemainingTurn = CommonMethods.RemainedTurnOnWeek;
        InnManagerOnStage.Instance.AttachSupEffectByMSE(
            "mse_noSkill_onEdge_Both", mseRemainingTurn);
        ApplyInnEventsOnStage("w44_stage_T1");
    }

    private void SInnE_diagW44_T1_E()
    {
        ApplyInnEventsOnStage("w44_stage_02");
    }
    #endregion

    #region Stage
    private void SInnE_diagW44_S_02_E()
    {
        // Promote and busker are both banned for the rest of the week, each paired with its inn
        // effect. SInnE_diagW44_S_07_E undoes all four.
        int availableTurnCountAtPresent = CommonMethods.RemainedTurnOnWeek;
        SkillManager.Instance.BanMoveSkillInDuration(SkillGroup.M_L_PROMOTE, availableTurnCountAtPresent);
        SkillManager.Instance.BanMoveSkillInDuration(SkillGroup.M_L_BUSKER, availableTurnCountAtPresent);
        InnManagerOnStage.Instance.AttachSupEffectByMSE(
            "mse_noSkill_innNoPromote", availableTurnCountAtPresent);
        InnManagerOnStage.Instance.AttachSupEffectByMSE(
            "mse_noSkill_innNoBusker", availableTurnCountAtPresent);
    }


    #region Remove Lock
    private void SInnE_diagW44_S_07_E()
    {
        // 전체 스킬 가동
        SkillManager.Instance.CancelBanMoveSkill(SkillGroup.M_L_PROMOTE);
        // The bans are cancelled and the inn effects removed before AP is recovered and the
        // point-up handlers run.
        SkillManager.Instance.CancelBanMoveSkill(SkillGroup.M_L_BUSKER);
        InnManagerOnStage.Instance.RemoveSupEffectByUname("mse_noSkill_innNoPromote");
        InnManagerOnStage.Instance.RemoveSupEffectByUname("mse_noSkill_innNoBusker");

        CommonMethods.RecoverStaffAPByRequiredUseSkill((int)SkillGroup.M_L_BUSKER, true);
        CommonMethods.RecoverStaffAPByRequiredUseSkill((int)SkillGroup.M_L_PROMOTE, true);

        SInnE_PointUp_SaraS();
        SInnE_PointUp_BamiS2();
    }
    #endregion

    #region Etc
    private void SInnE_diagW44_S_08_E()
    {
        // Unlocks a gallery CG by its numeric ID; the next handler does the same with another ID.
        SInnE_UnlockGalleryCG(799023);
    }

    private void SInnE_diagW44_S_10_E()
    {
        SInnE_UnlockGalleryCG(799024);
    }
    
    private void SInnE_W44_S_11_E()
    {   
        // The MSE UName is first converted to its support-effect name with
        // FindSupFXNameByMseUName, and removal uses that name.
        InnManagerOnStage.Instance
            .RemoveSupEffectByUname(CommonMethods.FindSupFXNameByMseUName("mse_noSkill_onEdge_Both"));
    }

    private bool CheckUnavailableExecuteMoveWithEventForWeek44()
    {
        int turnValue = CommonMethods.CurTurnCount;

        // Only turn 15 is checked. With no busker skill reserved, 07A is applied. Otherwise, with
        // no promote skill reserved, 07B is applied. When both are reserved, the method returns
        // false.
        if (turnValue == 15)
        {
            if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_BUSKER))
            {
                return ApplyInnEventsOnStage("w44_stage_07A");
            }
            else if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_PROMOTE))
            {
                return ApplyInnEventsOnStage("w44_stage_07B");
            }
        }
        return false;

    }
    #endregion
    #endregion
    #endregion
}
