/*
 * Week-by-week story hooks for the inn stage, from the week-eight bell event to the week-sixteen
 * boss stage. The SInnE_ handlers run dialogue side effects: they start follow-up inn events,
 * schedule happening cases or dialogue for later turns, spawn visitors, attach inn support
 * effects, highlight tutorial buttons or unlock gallery CGs. The bool Check methods are gates for
 * a week: each returns true only on a path that has just started an inn event through
 * ApplyInnEventsOnStage. All state is read from shared singletons, chiefly StageManager's turn
 * count and occurred events, QuestManager results and HappeningCaseManager's drawn and reserved
 * cases. In week 10, handlers schedule portal-error cases, and the move check later reads which
 * case is reserved to size the close-inn and unstable-portal effects.
 */
using System;
using System.Collections.Generic;

public partial class InnEventManager {

    #region [3주차 종 치는 데이 성공/실패 대사 이벤트]

    /// <summary>
    /// Picks one of four follow-up stage events from two quest results: both succeeded gives 07C,
    /// only the success goal gives 07B, only the failure goal gives 07A, and neither gives 07D.
    /// </summary>
    private void SInnE_diagW08_S_07_E()
    {
        bool bQ1 = QuestManager.Instance.IsSucceededQuest("goal_t02S04_3"); // 종 울리기 성공
        bool bQ2 = QuestManager.Instance.IsSucceededQuest("goal_t02S04_4"); // 종 울리기 실패
        
        UnityEngine.Debug.Log($"Q1{bQ1} / Q2{bQ2}");

        // The both-true case must be tested first, because each single-flag branch below would
        // also match it.
        if (bQ1 && bQ2)
        {
            ApplyInnEventsOnStage("w08_stage_07C");
        }
        else if (bQ1)
        {
            ApplyInnEventsOnStage("w08_stage_07B");
        }
        else if (bQ2)
        {
            ApplyInnEventsOnStage("w08_stage_07A");
        }
        else
        {
            ApplyInnEventsOnStage("w08_stage_07D");
        }
    }

    #endregion

    #region [4주차 약국의 수상한 상담/대화 이벤트]
    /// <summary>
    /// Starts w08_stage_02 only on turn 1 and passes on its result; on every other turn it returns
    /// false without starting anything.
    /// </summary>
    private bool CheckEvent_OnExecute_ResultForWeek08()
    {
        int curTurn = StageManager.Instance.TurnCount;

        if (curTurn == 1)
        {
            return ApplyInnEventsOnStage("w08_stage_02");
        }

        return false;
    }
    #endregion

    #region [5주차 대사 이벤트 A/B/C 종치기 성공 실패 효과]

    private void SInnE_diagW09_LB01_E()
    {
        ApplyInnEventsOnIntermission("w09_lobby_t1");
    }
    private void SInnE_diagW09_S_02_E()
    {
        ApplyInnEventsOnStage("w09_stage_t1");
    }

    private void SInnE_diagW09_S_05_E()
    {
        // Unlocks the gallery CG with this fixed ID; the ID is passed through unchanged.
        SInnE_UnlockGalleryCG(799022);
    }
    /// <summary>
    /// Opens the quest-failure game-over popup for goal_t03S01_3, found by UName among all quest
    /// items.
    /// </summary>
    private void SInnE_diagW09_S_05F1_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 메이 퀘스트 실패 게임 오버 - 대화 post");
        // List.Find returns null if no quest has this UName, so the popup would receive null.
        var questItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t03S01_3");
        GameOverPopup.Instance.ShowWhenQuestFails(questItem);
    }
    #endregion

    #region [6주차 배틀 시작/종료 대사 이벤트]

    /// <summary>
    /// Before w09_stage_03 has occurred, blocks battle start and plays w09_stage_02a unless the
    /// reserved skill is the Butter engagement skill; after that event it never blocks.
    /// </summary>
    private bool CheckUnavailableStartBattleWithEventForWeek09()
    {
        int curTurn = StageManager.Instance.TurnCount;

        if (StageManager.Instance.IsOccuredEvent("w09_stage_03"))
        {
            return false;
        }

        BattleSkill reservedSkill = BattleManager.Instance.ReservedSkill;

        // With no reserved skill the name becomes an empty string, which never matches, so a
        // missing reservation is treated like a wrong one and also blocks.
        string strSkillUName = reservedSkill?.UName ?? ""; 
        if(strSkillUName != "bSkill_Butter_Engagement")
        {
            ApplyInnEventsOnStage("w09_stage_02a");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays w09_stage_03, which also turns off the battle-start gate above for the rest of the
    /// stage.
    /// </summary>
    private bool CheckEvent_BeforeEndBattleOnStoryForWeek09()
    {
        return ApplyInnEventsOnStage("w09_stage_03");
    }
    #endregion

    #region [7주차 치시효 효과적용 및 대사 이벤트 , 정상위치 대체 이벤트]

    private void SInnE_diagW10_LB_T1_E()
    {
        UnityEngine.Debug.Log("카페 깜빡 가능할까?");
    }
    private void SInnE_diagW10_S_01_E()
    {
    }

    /// <summary>
    /// Highlights the base Sara promote skill if the player has it; otherwise it assumes the
    /// level-2 version is the one present.
    /// </summary>
    private void SInnE_diagW10_S_T1_E()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Sara_Promote"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_Promote", true);
        }
        else
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Sara_Promote_lv2", true);
        }
    }

    private void SInnE_diagW10_S_T2_E()
    {
    }

    private void SInnE_diagW10_S_QC_E()
    {
        UnityEngine.Debug.Log($"diagW10_S_09R Clear?");
    }

    /// <summary>
    /// Attaches the unstable-portal support effect to the inn from the current turn to the end of
    /// the stage.
    /// </summary>
    private void SInnE_W10_PortalError_P()
    {
        int curTurn = StageManager.Instance.TurnCount;

        SupportEffectData supFXData = TableDataManager.Instance.FindSupportEffectData("sup_Inn_UnstablePortal");
        string attachMentInfo = "100";
        // The tag is the gen-ID prefix, a dash and the effect name, then the turn as two digits
        // plus T, then the camp, joined by the slash separator; on turn 5 the middle part is 05T.
        string info = DIConstants.NoNameTagForGenID + "-" + supFXData.uName + DIConstants.SeperatorForSlash + $"{curTurn:D2}T" + DIConstants.SeperatorForSlash + $"{CampType.INN}";
        // Counts the current turn as well, so a 14-turn stage at turn 5 gives 14 - 5 + 1 = 10.
        int duration = StageManager.Instance.WholeTurnLength - curTurn + 1;

        InnManagerOnStage.Instance.AttachSupEffect(supFXData, info, duration, attachMentInfo);
    }

    /// <summary>
    /// Schedules the portalErrB happening case for the next turn.
    /// </summary>
    private void SInnE_diagW10_S_02Ra_E()
    {
        int curTurn = StageManager.Instance.TurnCount;

        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrB_spec_t03", curTurn + 1);
    }

    /// <summary>
    /// Unlike the B case, this and the Ca case below are scheduled for fixed turn 11, not relative
    /// to the current turn.
    /// </summary>
    private void SInnE_diagW10_S_02Rb_E()
    {
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrCb_spec_t03", 11);
    }

    private void SInnE_diagW10_S_03Rc_E()
    {
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrCa_spec_t03", 11);
    }

    /// <summary>
    /// Schedules portalErrD for the next turn, unless portalErrX is already on the timetable; X
    /// takes over the portal chain, and S_08 below expires a pending D.
    /// </summary>
    private void SInnE_diagW10_S_05Ra_E()
    {
        if (HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Exists(x => x.UName == "hpn_portalErrX_spec_t03"))
        {
            return;
        }

        int curTurn = StageManager.Instance.TurnCount;

        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrD_spec_t03", curTurn + 1);
    }
    /// <summary>
    /// Unlocks the gallery CG first, then applies the same closing effects as the plain S_08
    /// handler.
    /// </summary>
    private void SInnE_diagW10_S_08A_E()
    {
        SInnE_UnlockGalleryCG(799010);
        SInnE_diagW10_S_08_E();
    }

    /// <summary>
    /// Closes the inn until past the end of the stage, schedules portalErrX for the next turn and
    /// expires any portalErrD still in NORMAL state.
    /// </summary>
    private void SInnE_diagW10_S_08_E()
    {
        int curTurn = StageManager.Instance.TurnCount;
        // Uses +2 instead of the +1 used for the portal effect, so at turn 5 of 14 the close-inn
        // effect lasts 11 turns.
        int duration = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 2;

        InnManagerOnStage.Instance.AttachSupEffectForCloseInn(duration);
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrX_spec_t03", curTurn + 1);

        if (HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Exists(x => x.UName == "hpn_portalErrD_spec_t03" && x.State == HpnCaseState.NORMAL))
        {
            // Find returns the first D case by name; the Exists check above only ensures that some
            // D case is NORMAL.
            HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Find(x => x.UName == "hpn_portalErrD_spec_t03").BeExpired(true);
        }
    }

    private void SInnE_diagW10_S_10_E()
    {
        int duration = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 2;
        InnManagerOnStage.Instance.AttachSupEffectForCloseInn(duration);
    }

    /// <summary>
    /// Ends the stage with endB if any one of the six listed events occurred, and with endA
    /// otherwise.
    /// </summary>
    private void SInnE_diagW10_S_End_E()
    {
        string[] occuredEventNames =
        {
            "w10_stage_07","w10_stage_10",
            "w10_stage_08Aa","w10_stage_08Ab",
            "w10_stage_08Ba","w10_stage_08Bb"
        };

        foreach (string eventName in occuredEventNames)
        {
            if (StageManager.Instance.IsOccuredEvent(eventName))
            {
                ApplyInnEventsOnStage("w10_stage_endB");
                return;
            }
        }

        ApplyInnEventsOnStage("w10_stage_endA");
    }

    /// <summary>
    /// Runs while a move executes in week 10; nothing happens until portalErrA has occurred. The
    /// success branch and Steps 2 to 6 only resize inn effects and return false; only Step 7 can
    /// block the move.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek10()
    {
        int curTurn = StageManager.Instance.TurnCount;
        UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 1");
        if (!HappeningCaseManager.Instance.HasOccuredHpn("hpn_portalErrA_spec_t03"))
        {
            return false;
        }

        // Once the repair goal succeeds, a close-inn effect with more than 3 turns left is cut to
        // the remaining X or X1 reservation plus 1, or to 3 if neither is reserved; the method
        // then always returns false.
        if (QuestManager.Instance.IsSucceededQuest("goal_t03S02_2"))
        {
            var invFx = InnManagerOnStage.Instance.SupFXsOnInn.Find(x => x.UName == "sup_Inn_CloseInn");
            if (invFx != null)
            {
                UnityEngine.Debug.LogError($"##### CheckUnavailableExecuteMove Step 1B {invFx.RemainedTurn}");
                // At 3 turns or fewer the effects are left alone, so a value this branch sets (3
                // by default) is not shortened again on later moves.
                if (invFx.RemainedTurn > 3)
                {
                    int extentN = 0;

                    if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrX_spec_t03"))
                    {
                        extentN = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrX_spec_t03").CurReservedHpnItem.Duration;
                    }
                    else if(HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrX1_spec_t03"))
                    {
                        extentN = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrX1_spec_t03").CurReservedHpnItem.Duration;
                    }
                    else
                    {
                        extentN = 2;
                    }
                    UnityEngine.Debug.LogError($"##### CheckUnavailableExecuteMove Step 1B {invFx.RemainedTurn} / {extentN}");

                    // Both effects get the same length, so the portal instability and the closure
                    // end together.
                    InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", extentN + 1);
                    InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_CloseInn", extentN + 1);
                }
            }
            else
            {
                UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 1B2");
            }

            return false;
        }

        UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 2");
        // Steps 2 to 6 test reserved cases in the fixed order B, Ca, D, X, X1, and only the first
        // match is handled.
        if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrB_spec_t03"))
        {
            int extentN = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrB_spec_t03").CurReservedHpnItem.Duration;
            // A zero duration skips the effect and the path recalculation but still returns false,
            // so later steps are not tried.
            if (extentN != 0)
            {
                UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 2A");
                // Closes the inn for the reserved duration plus 1; with a 2-turn reservation the
                // close-inn effect gets 3 turns.
                InnManagerOnStage.Instance.AttachSupEffectForCloseInn(extentN + 1);

                // Move paths are recalculated after the inn closes, since closing it can change
                // where move skills may go.
                SkillManager.Instance.ReCalculatePathForMoveSkill(true);
            }
            UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 2B");
            return false;
        }

        UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 3");
        if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrCa_spec_t03"))
        {
            // The Ca and D branches also stretch the unstable-portal effect to the same length as
            // the closure.
            int extentN = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrCa_spec_t03").CurReservedHpnItem.Duration;
            if (extentN != 0)
            {
                UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 3A");
                InnManagerOnStage.Instance.AttachSupEffectForCloseInn(extentN + 1);
                InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", extentN + 1);

                SkillManager.Instance.ReCalculatePathForMoveSkill(true);
            }
            UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 3B");
            return false;
        }

        UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 4");
        if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrD_spec_t03"))
        {
            int extentN = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrD_spec_t03").CurReservedHpnItem.Duration;
            if (extentN != 0)
            {
                UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 4A");
                InnManagerOnStage.Instance.AttachSupEffectForCloseInn(extentN + 1);
                InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", extentN + 1);

                SkillManager.Instance.ReCalculatePathForMoveSkill(true);
            }
            UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 4B");
            return false;
        }

        UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 5");
        // X and X1 refresh both effects without a zero-duration check, so a 0 duration still sets
        // them to 1.
        if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrX_spec_t03"))
        {
            int extentN = 0;
            extentN = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrX_spec_t03").CurReservedHpnItem.Duration;

            InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", extentN + 1);
            InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_CloseInn", extentN + 1);
            UnityEngine.Debug.Log($"HasReservedHpn - hpn_portalErrX_spec_t03 / {extentN}");
            return false;
        }

        UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 6");
        if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrX1_spec_t03"))
        {
            int extentN = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_portalErrX1_spec_t03").CurReservedHpnItem.Duration;

            InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_UnstablePortal", extentN + 1);
            InnManagerOnStage.Instance.RefreshSupFxDuration("sup_Inn_CloseInn", extentN + 1);
            return false;
        }

        UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 7");
        // An X or X1 case in NORMAL state with at least one wispie not in USING state starts
        // w10_stage_09x and blocks the move; with no free wispie the method falls through to
        // false.
        if (HappeningCaseManager.Instance.HasNormalHpn("hpn_portalErrX_spec_t03") || HappeningCaseManager.Instance.HasNormalHpn("hpn_portalErrX1_spec_t03"))
        {
            int allWispieCount = WorkerManager.Instance.WispieWorkers.Count;

            var usingCountList = WorkerManager.Instance.WispieWorkers.FindAll(x => x.WorkerState == WorkerState.USING);
            int usingWispieCount = (usingCountList == null) ? 0 : usingCountList.Count;

            // Example: 4 wispies with 3 USING leaves 1 free, which is enough to block.
            if ((allWispieCount - usingWispieCount) >= 1)
            {
                UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 7A");
                ApplyInnEventsOnStage("w10_stage_09x");
                return true;
            }

            UnityEngine.Debug.Log("##### CheckUnavailableExecuteMove Step 7B");
        }

        return false;
    }

    /// <summary>
    /// Reports the inn as temporarily closed when B or D has choice1 or choice2 reserved, or when
    /// Ca has any reservation at all.
    /// </summary>
    public bool BeClosedInnTempWeek10()
    {
        // FindRerservedItemName is called again for each choice of the same case; the result is
        // compared by exact item name.
        if(HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrB_spec_t03") == "hpn_portalErrB_spec_t03_choice1")
        {
            return true;
        }

        if (HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrB_spec_t03") == "hpn_portalErrB_spec_t03_choice2")
        {
            return true;
        }

        if (HappeningCaseManager.Instance.HasReservedHpn("hpn_portalErrCa_spec_t03"))
        {
            return true;
        }

        if (HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrD_spec_t03") == "hpn_portalErrD_spec_t03_choice1")
        {
            return true;
        }

        if (HappeningCaseManager.Instance.FindRerservedItemName("hpn_portalErrD_spec_t03") == "hpn_portalErrD_spec_t03_choice2")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears goal_t03S02_2 when any happening item to run this turn is one of the listed repair
    /// choices; with no such items (null or empty list) it returns at once.
    /// </summary>
    public void CheckToBeRepairedPortalOnThisTurnForQClearTempWeek10()
    {
        bool bHintRepairPortal = false;

        string[] repairHintNames =
        {
            "hpnS_portalErrB_spec_t03_choice1",
            "hpnS_portalErrB_spec_t03_choice2",
            "hpnS_portalErrCa_spec_t03_choice1",
            "hpnS_portalErrCa_spec_t03_choice2",
            "hpnS_portalErrX_spec_t03_choice1",
            "hpnS_portalErrX_spec_t03_choice2"
        };

        List<HappeningItem> hpnItems = HappeningCaseManager.Instance.NeedExecuteHpnItems;
        if (hpnItems?.Count > 0)
        {
            foreach (HappeningItem item in hpnItems)
            {
                // Non-hint items are skipped; the first hint item found sets the flag and stops
                // the loop.
                if (Array.IndexOf(repairHintNames, item.UName) == -1)
                {
                    continue;
                }
                else
                {
                    bHintRepairPortal = true;
                    break;
                }
            }
        }
        else
        {
            return;
        }

        if (bHintRepairPortal)
        {
            QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t03S02_2");
            UnityEngine.Debug.Log("###### goal_t03S02_2 will clear");
        }
    }

    /// <summary>
    /// On turn 13 only, if none of the four 08A events occurred but 05Rb or 06Rc did, schedules
    /// portalErrX1 for turn 14; it always returns false, so it never reports an event as started.
    /// </summary>
    private bool CheckEvent_OnExecute_ResultForWeek10()
    {
        int curTurn = StageManager.Instance.TurnCount;

        if (curTurn == 13)
        {
            if (!StageManager.Instance.IsOccuredEvent("w10_stage_08Aa") && !StageManager.Instance.IsOccuredEvent("w10_stage_08Ab") &&
                !StageManager.Instance.IsOccuredEvent("w10_stage_08Ac") && !StageManager.Instance.IsOccuredEvent("w10_stage_08Ad"))
            {
                if (StageManager.Instance.IsOccuredEvent("w10_stage_05Rb") || StageManager.Instance.IsOccuredEvent("w10_stage_06Rc"))
                {
                    HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_portalErrX1_spec_t03", curTurn + 1);
                }

            }

        }

        return false;
    }

    #endregion
    
    #region [11주차 치양이 카카오씨 퀘스트 판정 대사 이벤트 및 조력 캐릭터 선택 이벤트]

    private void SInnE_diagW11_S_01_E()
    {
        string[] tSpawnIDs = new string[4];
        string turtleId = "";

        // Unity's integer Random.Range excludes the upper bound, so this draws 1, 2 or 3.
        int sel = UnityEngine.Random.Range(1, 4); // random turtle #
        // Maps 1 to 1, 2 to 3 and 3 to 4, so the single turtle is never Skin2.
        sel = (sel == 1) ? sel : sel + 1; // 1~3 to 1,3,4
        string turtleName = $"turtleN01_T03_Skin{sel}";
        // One randomly skinned turtle spawns on turn 10 at the seaside.
        string[] spwanId = SpawnManager.Instance.AddCharactersToSpawnTimeTable(10, turtleName, CampType.SEASIDE);
        // Skin2 always goes first in the second group; the loop then adds the two skins that are
        // neither 2 nor the drawn one, e.g. for sel 3 the string is Skin2, Skin1, Skin4 joined by
        // slashes.
        turtleId = "turtleN01_T03_Skin2"; // 2

        for (int i = 1; i < 5; i++)
        {
            if (i != sel && i != 2)
            {
                turtleId = turtleId + $"/turtleN01_T03_Skin{i}"; // other case
            }
        }
        // The other three turtles spawn together on turn 11; the copy below assumes this returns
        // at least three IDs.
        string[] spwanId2 = SpawnManager.Instance.AddCharactersToSpawnTimeTable(11, turtleId, CampType.SEASIDE); 

        tSpawnIDs[0] = spwanId[0];
        for (int i = 0; i < 3; i++)
        {
            tSpawnIDs[i + 1] = spwanId2[i];    
        }
        
        for (int i = 0; i < 4; i++)
        {
            // All four spawned turtles, the turn-10 one first, get an attribute score of 30.
            SpawnManager.Instance.FindCharSpawnDataWithSpawnID(tSpawnIDs [i]).SetAttrScore(30);
        }
    }

    private void SInnE_diagW11_S_QC_E()
    {
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t03S03_2");
    }
    private void SInnE_diagW11_S_QF_E()
    {
        QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");
    }

    #endregion

    #region [13주차 대사 이벤트 스킬 on/off]

    private void SInnE_diagW13_LB01_E()
    {
        ApplyInnEventsOnIntermission("w13_lobby_t1");
    }
    private void SInnE_diagW13_LBT1_E()
    {
        ApplyInnEventsOnIntermission("w13_lobby_t2");
    }
    private void SInnE_diagW13_S_01_E()
    {
        ApplyInnEventsOnStage("w13_stage_t1");
    }
    
    /// <summary>
    /// Returns (1, 3, 5) until w13_stage_02 is in the record data, and (1, 2, 11) afterwards; this
    /// reads RecordDataManager, not StageManager's occurred events.
    /// </summary>
    public (int, int, int) SelectSkillRows_Week13()
    {
        if (!RecordDataManager.Instance.IsOccuredEvent("w13_stage_02"))
        {
            return (1, 3, 5);
        }
        return (1, 2, 11);
    }

    /// <summary>
    /// Tilts the camera to the close-tile row of the lightning-row skill's tile, or to row 0 if no
    /// tile is found for it.
    /// </summary>
    private void SInnE_diagW13_S_T1_P()
    {
        MoveSkill skill = SkillManager.Instance.MoveSkills.Find(x => x.UName == "mSkill_Wea_LightningRow");
        int row = StageManager.Instance.skillTileMap.FindSkillTile(skill)?.CloseTileRow ?? 0;
        CommonMethods.TiltCameraToRow(row);
    }

    #endregion
    #region [14주차 이벤트 게임]

    /// <summary>
    /// Ends with endB if Chote died, since both w14_stage_04c and w14_stage_05 are started by
    /// Chote's death below; otherwise it ends with endA.
    /// </summary>
    private void SInnE_diagW14_S_END_E()
    {
        if (StageManager.Instance.IsOccuredEvent("w14_stage_04c") || StageManager.Instance.IsOccuredEvent("w14_stage_05"))
        {
            ApplyInnEventsOnStage("w14_stage_endB");
        }
        else
        {
            ApplyInnEventsOnStage("w14_stage_endA");
        }
    }

    /// <summary>
    /// Checks only while goal_t04s02_3 is in progress, and only when Sara is RESERVED with AP equal
    /// to the promote cost.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek14()
    {
        if (!QuestManager.Instance.IsInProgressQuest("goal_t04s02_3")) // 마 미리 소환
        {
            return false;
        }

        Worker sara = WorkerManager.Instance.FindStaff(WorkerType.SARA);
        // The code assumes an M_L_PROMOTE skill exists; a missing one would throw. Its cost is
        // treated as Sara's full AP.
        int maxCount = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_L_PROMOTE).CostValue; // 사라 승급기 가장 Cost 높은거(최대치) 
        // A reservation is wrong if it is not a Sara promote skill, or if the promote skill's tile
        // is not in the SEASIDE camp; either case plays w14_stage_06.
        if (sara.WorkerState == WorkerState.RESERVED && sara.CurAP == maxCount)
        {
            bool isWrongReservation = false;
            if (!sara.RefObjUName.Contains("mSkill_Sara_Promote"))
            {
                isWrongReservation = true;
                ApplyInnEventsOnStage("w14_stage_06");
            }
            else
            {
                // Takes the first move skill whose name contains the promote name, whatever its
                // level.
                var promoteSkill = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_Promote"));
                if (StageManager.Instance.skillTileMap.FindSkillTile(promoteSkill).Camp != CampType.SEASIDE)
                {
                    isWrongReservation = true;
                    ApplyInnEventsOnStage("w14_stage_06");
                }
            }

            // The event plays on every difficulty, but the move is blocked only on EASY; on other
            // difficulties the wrong reservation goes ahead after the dialogue.
            if (isWrongReservation && RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Starts w14_stage_05 when the unit that died is Chote, and returns whether it started.
    /// </summary>
    private bool CheckUnitDieEventForWeek14(string uName)
    {
        if (uName == _charUName_chote)
        {
            return ApplyInnEventsOnStage("w14_stage_05");
        }

        return false;
    }

    /// <summary>
    /// Checks again before the battle ends, this time from the dead-unit list, and plays
    /// w14_stage_04c if Chote is in it.
    /// </summary>
    private bool CheckEvent_BeforeEndBattleOnStoryForWeek14()
    {
        bool isDone = false;
        if (BattleManager.Instance.DeadUNames.Exists(x => x == _charUName_chote))
        {
            isDone = ApplyInnEventsOnStage("w14_stage_04c");
        }

        return isDone;
    }


    /// <summary>
    /// After w14_stage_02 has occurred and Chote is among this period's staying visitors, picks the
    /// event from Chote's battle info; any other battle info value returns false.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek14()
    {
        int curTurn = StageManager.Instance.TurnCount;
        if (StageManager.Instance.IsOccuredEvent("w14_stage_02"))
        {
            var innVisits = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();

            if (innVisits.Exists(x => x.UName == _charUName_chote))
            {
                switch (innVisits.Find(x => x.UName == _charUName_chote).CurBattleInfo)
                {
                    case BattleInfo.NoBattle:
                        return ApplyInnEventsOnStage("w14_stage_03");
                    case BattleInfo.FriendlySupport:
                        return ApplyInnEventsOnStage("w14_stage_04a");
                    case BattleInfo.NoSupport:
                        return ApplyInnEventsOnStage("w14_stage_04b");
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Plays w14_stage_03a once, at night, after w14_stage_03 has occurred; the occurred check on
    /// 03a stops it from repeating.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek14()
    {
        bool isDone = false;

        if (StageManager.Instance.IsOccuredEvent("w14_stage_03")
            && (!StageManager.Instance.IsOccuredEvent("w14_stage_03a"))
            && StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
        {
            isDone = ApplyInnEventsOnStage("w14_stage_03a");
        }

        return isDone;
    }


    #endregion
    
    #region [15주차 이벤트 게임: 방파제 관련]

    /// <summary>
    /// Highlights every handout level the player owns, so more than one button can light up.
    /// </summary>
    private void SInnE_diagW15_S_01_E()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout", true);
        }
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv2"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv2", true);
        }
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv3"))
        {
            StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv3", true);
        }
    }
    private void SInnE_diagW15_S_01A_E()
    {   
        // Slot 2 is highlighted with a happening-case name, whereas the skill highlights in this
        // file use slot 0.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_pioneerfest_spec_t04", true);
    }

    /// <summary>
    /// If any handout skill is already reserved the execute button is highlighted; otherwise the
    /// handout buttons are shown again as in S_01.
    /// </summary>
    private void SInnE_diagW15_S_01B_E()
    {
        if (SkillManager.Instance.MoveSkills.Exists(x => (x.UName.Contains("mSkill_Inn_Handout")) && (x.State == SkillState.RESERVED)))
        {
            SInnE_HighlightExecuteBtn();
        }
        else
        {
            if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout"))
            {
                StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout", true);
            }
            if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv2"))
            {
                StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv2", true);
            }
            if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Inn_Handout_lv3"))
            {
                StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout_lv3", true);
            }
        }
    }

    #endregion

    #region [15주차 이벤트 게임: 방파제 관련]

    private void SInnE_diagW15_S_02_E()
    {
        ApplyInnEventsOnStage("w15_stage_t1");
    }
    #endregion
    
    #region [15주차 21일 조력자 등장]

    /// <summary>
    /// Unlocks the gallery CG and queues w15_stage_05 for the next turn, which starts the visitor
    /// chain 05, 06, 07.
    /// </summary>
    private void SInnE_diagW15_S_04_E()
    {
        SInnE_UnlockGalleryCG(799013);

        int curTurn = StageManager.Instance.TurnCount;
        StageManager.Instance.PushSpecDiagEventToTimeTable("w15_stage_05", (curTurn + 1));
    }

    /// <summary>
    /// Draws goal_t04s03_5 for the next turn, spawns visitors who must visit then, marks them with
    /// the new quest and queues w15_stage_06 two turns ahead.
    /// </summary>
    private void SInnE_diagW15_S_05_E()
    {
        int curTurn = StageManager.Instance.TurnCount;
        List<Quest> quests = QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t04s03_5", curTurn + 1);

        string charSetStr;
        var diff = RecordDataManager.Instance.GetCurDifficulty;
        // HARD spawns two random characters here and EASY or NORMAL spawns one; S_06 uses three or
        // two and S_07 two or one.
        if (diff == DifficultyType.HARD)
        {
            charSetStr = "random/random"; // hop
        }
        else
        {
            charSetStr = "random"; // hop
        }
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(curTurn + 1, charSetStr, CampType.SEASIDE);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, (curTurn + 1), "mse_pioneerFest_wantsToEnter_00");

        foreach (string id in spawnIDs)
        {
            CharacterSpawnData spawnData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(id);
            if (spawnData != null)
            {
                // Assumes the quest list has at least one item; spawn IDs that cannot be found are
                // skipped.
                spawnData.ReserveQuestMarkWhenSpawn(quests[0]);
            }

            UnityEngine.Debug.Log($"[Quest] 영업이벤트A-{spawnData?.SpawnID} {curTurn+1}턴");

        }

        StageManager.Instance.PushSpecDiagEventToTimeTable("w15_stage_06", (curTurn + 2));
    }

    private void SInnE_diagW15_S_06_E()
    {
        int curTurn = StageManager.Instance.TurnCount;

        string charSetStr;
        var diff = RecordDataManager.Instance.GetCurDifficulty;
        if (diff == DifficultyType.HARD)
        {
            charSetStr = "random/random/random"; // hop
        }
        else
        {
            charSetStr = "random/random";
        }
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(curTurn + 1, charSetStr, CampType.SEASIDE);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, (curTurn + 1), "mse_pioneerFest_wantsToEnter_00");

        // Reuses the quest drawn in S_05, looked up by name among all quest items.
        Quest quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s03_5");
        foreach (string id in spawnIDs)
        {
            CharacterSpawnData spawnData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(id);
            if (spawnData != null)
            {
                spawnData.ReserveQuestMarkWhenSpawn(quest);
            }
        }

        StageManager.Instance.PushSpecDiagEventToTimeTable("w15_stage_07", (curTurn + 2));
    }

    private void SInnE_diagW15_S_07_E()
    {
        int curTurn = StageManager.Instance.TurnCount;

        string charSetStr;
        var diff = RecordDataManager.Instance.GetCurDifficulty;
        if (diff == DifficultyType.HARD)
        {
            charSetStr = "random/random"; // hop
        }
        else
        {
            charSetStr = "random";
        }
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(curTurn + 1, charSetStr, CampType.SEASIDE);

        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, (curTurn + 1), "mse_pioneerFest_wantsToEnter_00");

        Quest quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s03_5");
        foreach (string id in spawnIDs)
        {
            CharacterSpawnData spawnData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(id);
            if (spawnData != null)
            {
                spawnData.ReserveQuestMarkWhenSpawn(quest);
            }
        }

        // After its own spawns, S_07 keeps seaside visitors coming by attaching the sea
        // spawn-visitor effect for 5 turns.
        int extendInnForAmount = 5;
        SupportEffectData supFXData = TableDataManager.Instance.FindSupportEffectData("sup_InnSpawnVisitor_Sea");

        // The spawn tag is the event name, the turn two ahead as two digits plus T, and the camp;
        // at turn 6 the middle part is 08T.
        string info1 = "w15_stage_07" + DIConstants.SeparatorForSpawnID + $"{(curTurn + 2):D2}T" + DIConstants.SeparatorForSpawnID + CampType.SEASIDE;
        // The attachment info is 1, random and the second wants-to-enter line, joined by the
        // separator character.
        string info2 = $"1{DIConstants.SeparatorChar}random{DIConstants.SeparatorChar}mse_pioneerFest_wantsToEnter_01";

        InnManagerOnStage.Instance.AttachSupEffect(supFXData, info1, extendInnForAmount, info2);
    }

    /// <summary>
    /// Blocks the move on turn 1 unless a handout skill is reserved (plays 01b), and on turn 2
    /// unless May's simple-portal skill is reserved (plays 02a); on other turns it never blocks.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek15()
    {
        int curTurn = StageManager.Instance.TurnCount;

        switch (curTurn)
        {
            case 1:
                if (!(SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_Inn_Handout") && (x.State == SkillState.RESERVED))))
                {
                    ApplyInnEventsOnStage("w15_stage_01b");
                    return true;
                }
                break;

            case 2:
                if (!(SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_May_SimplePortal") && (x.State == SkillState.RESERVED))))
                {
                    ApplyInnEventsOnStage("w15_stage_02a");
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Starts w15_stage_03 on the inn enter result of turn 2 only.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek15()
    {
        if (StageManager.Instance.TurnCount == 2)
        {
            return ApplyInnEventsOnStage("w15_stage_03");
        }

        return false;
    }
    #endregion

    #region [16주차 보스 스테이지 관련 이벤트]
    /// <summary>
    /// Opens the quest-failure game-over popup for goal_t04s04_3, the same way as the week-9
    /// failure handler.
    /// </summary>
    private void SInnE_diagW16_S_03F_E()
    {
        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 대화 Post");
        Quest quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t04s04_3");
        GameOverPopup.Instance.ShowWhenQuestFails(quest);
    }
    #endregion
}
