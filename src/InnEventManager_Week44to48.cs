/*
 * Holds the week 44 to 48 stage event handlers of the inn event manager. A week 44 rule splits a
 * spawn count over the turns, weighting the first two thirds heavily. Event callbacks lock or
 * unlock skills, highlight tutorial buttons and attach effects. Many of them choose which
 * follow-up event key to pass to ApplyInnEventsOnStage from staff indoor state, camp type or
 * events already recorded by StageManager. The CheckUnavailable and CheckEvent methods return
 * ApplyInnEventsOnStage's result when their turn, period or reservation condition holds, and false
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.InputSystem.HID;

public partial class InnEventManager
{
    /// <summary>
    /// Unit names compared against CharacterInStage.UName when looking units up on the field; the
    /// gary and moody entries are read by the week 45 stage 06 handler.
    /// </summary>
    private string _charUName_chever = "chestnutU01_Chap";
    private string _charUName_chote = "chestnutR02_Chap";
    private string _charUName_gary = "frogU02_Chap";
    private string _charUName_moody = "cowU02_Chap";
    private string _charUName_anise = "starfishU01_Chap";
    private string _charUName_w36_2hw = "humanWarriorR01";
    private string _charUName_w36_3lz = "lizardR02";
    private string _charUName_courier01 = "cowN01_Chap";
    private string[] _cheverFans = new string[] { "humanClericR02", "dwarfN01_ChapFan", "beeN02_ChapFan", "potatoR01", "rabbitN01_ChapFan" };
    private string[] _multiStayGuests = new string[] { "chestnutU01_Chap", "chestnutR02_Chap" };
    private string refQNameOnWeek28 = "goal_t07s04_5";
    private string _charUName_w31_1jk = "humanThiefN03_PostMan";
    private string _charUName_w32_1gr = "frogU02_Chap";
    private string _charUName_w32_2md = "cowU02_Chap";

    /// <summary>
    /// Returns guest counts per turn for a whole week. Entries past SpawnTurnLength up to
    /// TurnLenOnWeek stay 0.
    /// </summary>
    int[] SetNumOfUnitsPerTurnBySpecialRuleForWeek44(int spawnNum)
    {
        int turnLenOnWeek = CommonMethods.TurnLenOnWeek;
        int turnLength = StageManager.Instance.SpawnTurnLength;

        int[] numOfGuestsForWeek = new int[turnLenOnWeek];
        int[] numOfGuestArr = new int[turnLength];

        // With 10 spawn turns, Round(6.7) gives 7 weighted turns and leaves 3 light ones.
        int targetTurnLenForApplyRule = (int)Math.Round(turnLength * 0.67f);   // 67%
        int generalTurnLenForApplyRule = turnLength - targetTurnLenForApplyRule;     // 33%
        float[] sectionRates = new float[turnLength];
        float rateSum = 0;
        int totalSum = 0;
        for (int i = 0; i < turnLength; i++)
        {
            if (i < targetTurnLenForApplyRule)
            {
                // The first section draws weights of 3 to 6 and the rest 0.5 to 1.5, so early
                // turns take most guests.
                sectionRates[i] = UnityEngine.Random.Range(3f, 6f);
            }
            else
            {
                sectionRates[i] = UnityEngine.Random.Range(0.5f, 1.5f);
            }
            rateSum += sectionRates[i];
        }

        for (int i = 0; i < turnLength; i++)
        {
            // Each turn's share is floored, e.g. weight 5 of a 35 sum with spawnNum 20 gives
            // floor(2.857) = 2, then capped at 3 per turn.
            numOfGuestArr[i] = Mathf.FloorToInt(sectionRates[i] / rateSum * spawnNum);

            if (numOfGuestArr[i] > 3)
            {
                numOfGuestArr[i] = 3;
            }

            totalSum += numOfGuestArr[i];
        }

        // Flooring and the cap leave guests over; each is added to a random turn still below 3.
        int remain = spawnNum - totalSum;

        while (remain > 0)
        {
            int rand = UnityEngine.Random.Range(0, turnLength);

            if (numOfGuestArr[rand] != 3)
            {
                numOfGuestArr[rand]++;
                remain--;
            }
        }

        // The shuffles are used as indices inside each section, so turns are reordered only within
        // their own section and the heavy turns stay ahead of the light ones.
        int[] firstWeekOrder = CommonMethods.MakeRandomNumberList(targetTurnLenForApplyRule, 1);
        int[] otherWeeksOrder = CommonMethods.MakeRandomNumberList(generalTurnLenForApplyRule, 2);

        for (int i = 0; i < numOfGuestsForWeek.Length; i++)
        {

            if (i < numOfGuestArr.Length)
            {
                int order;
                if (i < targetTurnLenForApplyRule)
                {
                    order = firstWeekOrder[i];
                }
                else
                {
                    // Later turns are offset by the first section's length so they read only from
                    // the light section.
                    order = targetTurnLenForApplyRule + otherWeeksOrder[i - targetTurnLenForApplyRule];
                }
                numOfGuestsForWeek[i] = numOfGuestArr[order];
            }
            else
            {
                numOfGuestsForWeek[i] = 0;
            }
        }

        return numOfGuestsForWeek;
    }


    /// <summary>
    /// Locks battle skills and hides the battle and black market counters before trying to register
    /// the black market. On success it chains w45_stage_02; otherwise it applies the two point-ups
    /// that the stage 02 handler also applies.
    /// </summary>
    private void SInnE_diagW45_S_01_E()
    {
        SkillManager.Instance.LockAllBattleSkillsOnStage();

        // 같은 주여도 이벤트 카운터가 운용되지 않음을 보여준다.
        StageView.Instance.SetEventControllerUIActive(false, CountEventType.BATTLE_EVENT);
        StageView.Instance.SetEventControllerUIActive(false, CountEventType.BLACKMARKET_EVENT);
        StageView.Instance.RepositionEventCounterUI();

        if (InnManagerOnStage.Instance.BlackMarketEventCon.TryToRegisterBlackMarketInforce(true))
        {
            ApplyInnEventsOnStage("w45_stage_02");
        }
        else
        {
            SInnE_PointUp_SaraS();
            SInnE_PointUp_BamiS2();
        }
    }

    /// <summary>
    /// The prologue unlocks the lv1 leaflet move skill; the matching epilogue raises the leaflet
    /// point.
    /// </summary>
    private void SInnE_diagW45_T1_P()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_Leaflet_lv1");
    }

    private void SInnE_diagW45_T1_E()
    {
        SInnE_PointUp_LeafletChap();
    }

    private void SInnE_diagW45_S_02_E()
    {
        SInnE_PointUp_SaraS();
        SInnE_PointUp_BamiS2();

        // Highlights the black market registration button after the same point-ups as the
        // failed-registration path of stage 01.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_reg_blackMarket", true);
    }

    /// <summary>
    /// Picks the a or b follow-up from IsSaraIndoor; the later a/b handlers repeat this pattern.
    /// </summary>
    private void SInnE_W45_S_04_E()
    {
        if (CommonMethods.IsSaraIndoor)
        {
            ApplyInnEventsOnStage("w45_stage_04a");
        }
        else
        {
            ApplyInnEventsOnStage("w45_stage_04b");
        }
    }
    private void SInnE_diagW45_S_05_E()
    {
        ApplyInnEventsOnStage("w45_stage_T1");
    }

    private void SInnE_W45_S_06_P()
    {
        SInnE_ShowSpawnRow();

        // Find returns null if either unit is not on the field.
        CharacterInStage gary = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == _charUName_gary);
        CharacterInStage moody = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == _charUName_moody);

        // Slows one unit and speeds up the other; move skill paths are recomputed after both
        // effects are attached.
        gary.ActionController.InforceToAttachSupEffectsAndActiveByNoSkillMSE("mse_noSkill_SpeedDown1");
        moody.ActionController.InforceToAttachSupEffectsAndActiveByNoSkillMSE("mse_noSkill_SpeedUp1");

        SkillManager.Instance.ReCalculatePathForMoveSkill(false);
    }

    private void SInnE_W45_S_06_E()
    {
        if (CommonMethods.IsSaraIndoor)
        {
            ApplyInnEventsOnStage("w45_stage_06a");            
        }
        else
        {
            ApplyInnEventsOnStage("w45_stage_06b");
        }
    }

    #region Week 45 EX
    private bool CheckUnavailableExecuteMoveWithEventForWeek45()
    {
        // Only the first turn is checked. The missing booking for promote is reported before the
        // one for busker, and only one event fires.
        if (CommonMethods.CurTurnCount == 1)
        {
            if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_PROMOTE))
            {
                return ApplyInnEventsOnStage("w45_stage_03A1");
            }

            if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_BUSKER))
            {
                return ApplyInnEventsOnStage("w45_stage_03A2");
            }
        }

        return false;
    }
    #endregion

    #region Week 46
    private void SInnE_W46_S_02_E()
    {
        if (CommonMethods.IsSaraIndoor)
        {
            ApplyInnEventsOnStage("w46_stage_02a");
        }
        else
        {
            ApplyInnEventsOnStage("w46_stage_02b");
        }
    }
    #endregion

    #region week 47
    /// <summary>
    /// The week 47 prologue does nothing.
    /// </summary>
    private void SInnE_diagW47_T1_P()
    {
    }

    private void SInnE_diagW47_T1_E()
    {
        // The null-conditional leaves msUName null when no move skill has this group, and that
        // null is passed to the highlight call.
        SkillGroup skillGroupForHighlight = SkillGroup.M_L_SINGLE_02;
        string msUName = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)skillGroupForHighlight)?.UName;
        StageView.Instance.HighlightButtonsForTutorial(0, msUName, true);
    }

    /// <summary>
    /// Reuses the turn 1 highlight of the M_L_SINGLE_02 skill.
    /// </summary>
    private void SInnE_diagW47_S_01A_E()
    {
        SInnE_diagW47_T1_E();
    }

    /// <summary>
    /// SEASIDE uses the S keys chosen by IsSaraIndoor; every other camp uses the M keys chosen by
    /// IsBamiIndoor.
    /// </summary>
    private void SInnE_W47_S_02_E(int intCamp)
    {
        if (intCamp == (int)CampType.SEASIDE)
        {
            if (CommonMethods.IsSaraIndoor)
            {
                ApplyInnEventsOnStage("w47_stage_02_Sa");
            }
            else
            {
                ApplyInnEventsOnStage("w47_stage_02_Sb");
            }

        }

        else
        {
            if (CommonMethods.IsBamiIndoor)
            {
                ApplyInnEventsOnStage("w47_stage_02_Ma");
            }
            else
            {
                ApplyInnEventsOnStage("w47_stage_02_Mb");
            }
        }
    }

    private void SInnE_W47_S_03_E(int intCamp)
    {
        if (intCamp == (int)CampType.SEASIDE)
        {
            if (CommonMethods.IsSaraIndoor)
            {
                ApplyInnEventsOnStage("w47_stage_03_Sa");
            }
            else
            {
                ApplyInnEventsOnStage("w47_stage_03_Sb");
            }

        }

        else
        {
            if (CommonMethods.IsBamiIndoor)
            {
                ApplyInnEventsOnStage("w47_stage_03_Ma");
            }
            else
            {
                ApplyInnEventsOnStage("w47_stage_03_Mb");
            }
        }
    }


    /// <summary>
    /// Only on the first turn, an unreserved M_L_SINGLE_02 skill fires w47_stage_01A.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek47()
    {
        if (CommonMethods.CurTurnCount == 1)
        {
            if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_SINGLE_02))
            {
                return ApplyInnEventsOnStage("w47_stage_01A");
            }
        }

        return false;
    }

    /// <summary>
    /// Reacts only when a newcomer this period carries the I_ANISECB effect.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek47()
    {
        List<CharacterInStage> newbies = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();

        // 배달부가 투숙했는지 확인
        if (!newbies.Exists(x => x.HasSupFX((int)SupportType.I_ANISECB)))
        {
            return false;
        }

        // 투숙객 중 리플릿이 있는지 확인
        // 리플릿이 있으면 해당 이벤트 조사한다.
        if (!StageManager.Instance.IsOccuredEvent("w47_stage_02e"))
        {
            if (!newbies.Exists(x => x.HasSupFX("sup_UnitLeaflet_ChapLv2A")))
            {
                return false;
            }

            return ApplyInnEventsOnStage("w47_stage_02e", new object[] { (int)(newbies[0].Camp) });
        }
        else if (!StageManager.Instance.IsOccuredEvent("w47_stage_03e"))
        {
            if (!newbies.Exists(x => x.HasSupFX("sup_UnitLeaflet_ChapLv2B")))
            {
                return false;
            }

            return ApplyInnEventsOnStage("w47_stage_03e", new object[] { (int)(newbies[0].Camp) });
        }

        return false;

    }
    #endregion

    #region week 48

    /// <summary>
    /// Highlights both the M_S_PROMOTE and the M_L_SINGLE_02 buttons.
    /// </summary>
    private void SInnE_diagW48_S_01A_E()
    {
        string promote = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_S_PROMOTE)?.UName;
        string lsingletwin = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_L_SINGLE_02)?.UName;

        StageView.Instance.HighlightButtonsForTutorial(0, promote, true);
        StageView.Instance.HighlightButtonsForTutorial(0, lsingletwin, true);
    }


    /// <summary>
    /// Highlights only the skills among the two that are not yet reserved.
    /// </summary>
    private void SInnE_diagW48_S_01B_E()
    {
        bool isPromote = SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_S_PROMOTE);
        bool isLSingleTwin = SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_SINGLE_02);

        if (!isPromote)
        {
            string promote = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_S_PROMOTE)?.UName;
            StageView.Instance.HighlightButtonsForTutorial(0, promote, true);
        }

        if (!isLSingleTwin)
        {
            string lsingletwin = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_L_SINGLE_02)?.UName;
            StageView.Instance.HighlightButtonsForTutorial(0, lsingletwin, true);
        }

    }

    private void SInnE_W48_S_02QS_E()
    {
        if (CommonMethods.IsSaraIndoor)
        {
            ApplyInnEventsOnStage("w48_stage_02QSa");            
        }
        else
        {
            ApplyInnEventsOnStage("w48_stage_02QSb");
        }

    }

    private void SInnE_diagW48_S_03_E()
    {
        // Counts the turns left in the stage, e.g. 12 whole turns at turn 7 gives 5, which is the
        // duration of both the no-trip effect and the promote ban.
        int remainPeriodForPromote = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount;
        
        InnManagerOnStage.Instance.AttachSupEffectForNoTripByMSE("mse_noSkill_innNoPromote", remainPeriodForPromote);

        MoveSkill promote = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_S_PROMOTE);
        // If PROMOTE is missing, the effect stays attached but the skill card UI is not refreshed.
        if (promote == null)
        {
            Debug.Log("Error - Not Found PROMOTE");
            return;
        }

        promote.BeToNotUse(remainPeriodForPromote);

        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    private void SInnE_W48_S_03QS_E()
    {
        // This counts the periods left in the day, after the current one up to NIGHT.
        int remainPeriodForPromote = (int)PeriodOfDay.NIGHT - (int)StageManager.Instance.CurPeriodOfDay;

        // Three outcomes: Bami indoors gives 03QSa; the BAMI staff returning within the remaining
        // periods gives 03QSb; otherwise 03QSc.
        if (CommonMethods.IsBamiIndoor)
        {
            ApplyInnEventsOnStage("w48_stage_03QSa");            
        }
        else if (WorkerManager.Instance.FindStaff(CostType.BAMI).RemainedTurnToReturn <= remainPeriodForPromote)
        {
            ApplyInnEventsOnStage("w48_stage_03QSb");
        }
        else
        {
            ApplyInnEventsOnStage("w48_stage_03QSc");
        }

        // The ban and the NoTrip effect refresh both use the same period count as the return check
        // above.
        SkillManager.Instance.BanMoveSkillInDuration(SkillGroup.M_L_PROMOTE, remainPeriodForPromote);
        InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_NoTrip_Sara", remainPeriodForPromote);
        
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();

    }

    private void SInnE_W48_S_04_E()
    {
        // Chooses the stage 04 variant from which stage 02 QS branch was recorded.
        if (StageManager.Instance.IsOccuredEvent("w48_stage_02QSa"))
        {
            ApplyInnEventsOnStage("w48_stage_04a");
        }
        else
        {
            ApplyInnEventsOnStage("w48_stage_04b");
        }

    }
    private bool CheckUnavailableExecuteMoveWithEventForWeek48()
    {
        // First turn: neither skill reserved gives 01Aa; exactly one missing gives 01Ab, because
        // the first branch already returned when both were missing.
        if (CommonMethods.CurTurnCount == 1)
        {
            bool isPromote = SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_S_PROMOTE);
            bool isSingleTwin = SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_SINGLE_02);

            if (!isSingleTwin && !isPromote)
            {
                return ApplyInnEventsOnStage("w48_stage_01Aa");
            }

            if ((!isSingleTwin || !isPromote))
            {
                return ApplyInnEventsOnStage("w48_stage_01Ab");
            }
        }
        else
        {
            // On later turns, reserving promote after w48_stage_03 and before w48_stage_04E fires
            // 03A.
            bool isPromote = SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_S_PROMOTE);
            bool isOccuedS2QS = StageManager.Instance.IsOccuredEvent("w48_stage_03")
                                && !StageManager.Instance.IsOccuredEvent("w48_stage_04E");

            if (isPromote && isOccuedS2QS)
            {
                return ApplyInnEventsOnStage("w48_stage_03A");
            }
        }

        return false;
    }

    private bool CheckEvent_OnExecute_ResultForWeek48()
    {
        // The quest result is checked only at night from turn 7 on, and 04E fires once because an
        // already recorded event is skipped.
        if (CommonMethods.CurPeriod != PeriodOfDay.NIGHT)
        {
            return false;
        }

        if (StageManager.Instance.TurnCount < 7)
        {
            return false;
        }

        if (QuestManager.Instance.IsSucceededQuest("goal_t12s04_5") && !StageManager.Instance.IsOccuredEvent("w48_stage_04E"))
        {
            return ApplyInnEventsOnStage("w48_stage_04E");
        }

        return false;
    }
    #endregion
}
