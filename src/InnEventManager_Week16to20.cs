/*
 * Story scripting for the inn's stage and lobby events whose keys run from w16 to w24, as one part
 * of the partial InnEventManager. Methods named SInnE_ are effects run for a dialogue event; they
 * schedule quests and happenings, highlight UI or queue the next event key. The CheckEvent_,
 * CheckUnavailable and HasRestriction hooks test turn count, period of day, visitors and event
 * history at fixed points of a stage or lobby, and return a bool that is usually the result of
 * ApplyInnEventsOnStage or ApplyInnEventsOnIntermission. The GetPriority methods weight story
 * characters when visitors are picked. State is read from the shared managers: StageManager for
 * the current stage's turn and events, RecordDataManager for earlier weeks, and the quest and
 * happening tables.
 */
using System;
using System.Linq;
using DG.Tweening;
using Heathen.SteamworksIntegration.API;
using Zenvelin.UGUIComponentsForSettings;
using UnityEngine;
using UnityEngine.UI;

public partial class InnEventManager
{
    /// <summary>
    /// Picks the week-16 variant from which week-14 event is on record, testing in order so the
    /// first match wins; with both w14_stage_03 and w14_stage_05 recorded, a1 plays. With none of
    /// the five recorded, a5 plays, the same as the w14_stage_05 case.
    /// </summary>
    private void SInnE_diagW16_S_03_E()
    {
        // Earlier-week keys are read from RecordDataManager, while this week's keys are read from
        // StageManager.IsOccuredEvent.
        if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_03"))
        {
            ApplyInnEventsOnStage("w16_stage_03a1");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04a"))
        {
            ApplyInnEventsOnStage("w16_stage_03a2");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04b"))
        {
            ApplyInnEventsOnStage("w16_stage_03a3");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04c"))
        {
            ApplyInnEventsOnStage("w16_stage_03a4");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_05"))
        {
            ApplyInnEventsOnStage("w16_stage_03a5");
        }
        else
        {
            ApplyInnEventsOnStage("w16_stage_03a5");
        }
    }

    /// <summary>
    /// Plays w16_stage_03 the first time chever is among the visitors staying this period; the
    /// IsOccuredEvent guard keeps it from firing again on later entries.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek16()
    {
        if (StageManager.Instance.IsOccuredEvent("w16_stage_03") == false)
        {
            var characters = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            // The ?? false makes a null visitor list count as no match rather than throwing.
            if (characters?.Exists(x => x.UName == _charUName_chever) ?? false)
            {
                return ApplyInnEventsOnStage("w16_stage_03");
            }
        }
        return false;
    }

    /// <summary>
    /// w16_stage_05 follows only after w16_stage_03 has played, only at night, and only once; it
    /// reports true only if the apply succeeded.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek16()
    {
        if (StageManager.Instance.IsOccuredEvent("w16_stage_03")
         && StageManager.Instance.IsOccuredEvent("w16_stage_05") == false
         && StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
        {
            if (ApplyInnEventsOnStage("w16_stage_05"))
            {
                return true;
            }
        }
        return false;
    }

    private bool CheckEvent_CharacterFindPathForWeek16(string charUName)
    {
        // The && short-circuits, so ApplyInnEventsOnStage is called only for chever; the result is
        // true only when that apply succeeded.
        if (charUName == _charUName_chever
                && ApplyInnEventsOnStage("w16_stage_04"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chever gets weight 100 when visitors are picked in week 16; every other name gets 0.
    /// </summary>
    private int GetPriorityForPickVisitorsOnStoryWeek16(string uName)
    {
        if (uName == _charUName_chever)
        {
            return 100;
        }
        else
        { return 0; }
    }

    /// <summary>
    /// Lobby guidance that points the player at unexpanded slots 3 and 4 of each camp.
    /// </summary>
    private void SInnE_diagW17_LB03_E()
    {
        // Highlights need the manage-inn panel open, so while it is closed the player is pointed
        // at the manage-rooms entry and nothing else is done.
        if (!InnLobbyView.Instance.manageInn.IsOpened)
        {
            SInnE_HighligntManageRooms();
            return;
        }

        bool isExpandedMou3 = InnTileManager.Instance.IsExpanded(3, CampType.MOUNTAIN);
        bool isExpandedMou4 = InnTileManager.Instance.IsExpanded(4, CampType.MOUNTAIN);
        bool isExpandedSea3 = InnTileManager.Instance.IsExpanded(3, CampType.SEASIDE);
        bool isExpandedSea4 = InnTileManager.Instance.IsExpanded(4, CampType.SEASIDE);

        // A camp is highlighted only when neither slot 3 nor slot 4 is expanded; with mountain 3
        // expanded and 4 not, the mountain camp gets no highlight, while a seaside camp with
        // neither expanded gets both slots lit.
        if (!isExpandedMou3 && !isExpandedMou4)
        {
            if (!isExpandedMou3)
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, 3);
            }
            if (!isExpandedMou4)
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, 4);
            }
        }

        if (!isExpandedSea3 && !isExpandedSea4)
        {
            if (!isExpandedSea3)
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 3);
            }
            if (!isExpandedSea4)
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 4);
            }
        }
    }

    /// <summary>
    /// Holds the player in manage-inn while either camp has neither slot 3 nor 4 expanded, the same
    /// per-camp test SInnE_diagW17_LB03_E uses for its highlights. The restriction only holds if
    /// the intermission event actually applies.
    /// </summary>
    private bool HasRestrictionByTutorialAtExitManageInnForWeek17to19()
    {
        if ((!InnTileManager.Instance.IsExpanded(3, CampType.MOUNTAIN) && 
             !InnTileManager.Instance.IsExpanded(4, CampType.MOUNTAIN)) || 
            (!InnTileManager.Instance.IsExpanded(3, CampType.SEASIDE) && 
             !InnTileManager.Instance.IsExpanded(4, CampType.SEASIDE)))
        {
            return ApplyInnEventsOnIntermission("w17_lobby_03");
        }
        return false;
    }

    private bool HasRestrictionStartingStageByTutorialForWeek17to19()
    {
        // Starting the stage is blocked by exactly the same rule as leaving manage-inn.
        if (HasRestrictionByTutorialAtExitManageInnForWeek17to19()) return true;
        return false;
    }

    private void SInnE_W17_S_01A_END_E()
    {
        // The quest is drawn on the turn after the current one; ending on turn 2 places it at turn
        // 3.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s01_2", StageManager.Instance.TurnCount + 1);
    }

    private void SInnE_W17_S_01B_END_E()
    {
        // Same quest and timing as the 01A ending, so either branch leads to goal_t05s01_2.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s01_2", StageManager.Instance.TurnCount + 1);
    }

    private void SInnE_diagW17_S_02_P()
    {
        // Tilts to chote's row, or to row 7 when chote is not on the field.
        CommonMethods.TiltCameraToRow(CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == _charUName_chote)?.TilePosition.row ?? 7);
    }

    private void SInnE_diagW17_S_02AB_E()
    {
        // Once w17_stage_02T is recorded, CheckEvent_OnEnter_MoveForWeek17 stops offering 02A and
        // 02B.
        ApplyInnEventsOnStage("w17_stage_02T");
    }

    private void SInnE_diagW17_S_02D_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        // Find yields null if the quest is not in the table, and that value goes to the popup
        // unchanged.
        Quest curQuestItem = QuestManager.Instance.AllQuestItems.Find(x=>x.UName == "goal_t05s01_2");
        GameOverPopup.Instance.ShowWhenQuestFails(curQuestItem);
    }

    /// <summary>
    /// Week-17 ending variant from the week-14 record: 04c is tested before 05, and any other
    /// history falls back to AB.
    /// </summary>
    private void SInnE_W17_S_03_END_E()
    {
        if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_04c"))
        {
            ApplyInnEventsOnStage("w17_stage_03C");
        }
        else if (RecordDataManager.Instance.IsOccuredEvent("w14_stage_05"))
        {
            ApplyInnEventsOnStage("w17_stage_03D");
        }
        else
        {
            ApplyInnEventsOnStage("w17_stage_03AB");
        }
    }

    private void SInnE_diagW17_S_03_E()
    {
        // Schedules chote's three happenings on the next three turns and the quest on the next
        // one; at turn 5 the cases land on turns 6, 7 and 8 and the quest on 6. The week-17
        // enter-inn hook checks the quest against these same three cases on turns 6, 7 and 8,
        // which matches this schedule when it runs on turn 5.
        int curTurnofWeek = StageManager.Instance.TurnCount;

        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W1_choteh1", curTurnofWeek + 1);
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W1_choteh2", curTurnofWeek + 2);
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W1_choteh3", curTurnofWeek + 3);

        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s01_4", curTurnofWeek + 1);
    }

    private void SInnE_diagW17_S_06_E()
    {
        // The follow-up depends only on whether goal_t05s01_4 succeeded; a quest still in progress
        // takes the 07B branch.
        if(QuestManager.Instance.IsSucceededQuest("goal_t05s01_4"))
        {
            ApplyInnEventsOnStage("w17_stage_07A");
        }
        else
        {
            ApplyInnEventsOnStage("w17_stage_07B");
        }
    }
    private void SInnE_diagW17_S_07_E()
    {
        int curTurnofWeek = StageManager.Instance.TurnCount;
         int nextTurnofWeek = curTurnofWeek + 1;
        // Queues w17_stage_08 in the timetable for the following turn instead of playing it now.
        StageManager.Instance.PushSpecDiagEventToTimeTable("w17_stage_08", nextTurnofWeek);
    }

    private void SInnE_diagW17_S_08_E()
    {
        // Turns left including the current one; with WholeTurnLength 12 and TurnCount 9 the staff
        // is kept in use for 4 turns.
        int count = StageManager.Instance.WholeTurnLength - StageManager.Instance.TurnCount + 1;
        WorkerManager.Instance.SetUsingStateStaff(WorkerType.BUTTER, count);
   }

    private void SInnE_diagW17_S_10_E()
    {
        SInnE_UnlockGalleryCG(799014);
    }

    /// <summary>
    /// Until w17_stage_02T is recorded, each move entry replays 02A or 02B according to which of
    /// 01A and 01B happened, with 01A taking precedence. It returns true whenever one was
    /// requested, without checking the apply result.
    /// </summary>
    private bool CheckEvent_OnEnter_MoveForWeek17()
    {
        if  (!StageManager.Instance.IsOccuredEvent("w17_stage_02T"))
        {
            bool isOccured01A = StageManager.Instance.IsOccuredEvent("w17_stage_01A");
            bool isOccured01B = StageManager.Instance.IsOccuredEvent("w17_stage_01B");

            if (isOccured01A)
            {
                ApplyInnEventsOnStage("w17_stage_02A");
                return true;
            }
            else if (isOccured01B)
            {
                ApplyInnEventsOnStage("w17_stage_02B");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// During the first three turns, looks ahead along chote's path and plays a warning: 01A when a
    /// skill tile lies in the way, otherwise 01B on turn 3 if 01A never played. Every path returns
    /// false, so the move itself goes ahead.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek17()
    {
        if (StageManager.Instance.TurnCount <= 3)
        {
            CharacterInStage charChote = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == _charUName_chote);
            // Without chote on the field there is no path to test, so no event plays.
            if(charChote == null) return false;

            int curRow = charChote.TilePosition.row;
            // The span checked is inclusive; chote on row 2 with speed 3 covers rows 2 through 5.
            int nextRow = curRow + charChote.Speed;

            //현재 위치부터 다음 행동턴까지 가로막는 스킬 타일이 존재하는지
            if (StageManager.Instance.skillTileMap.AdvSkillTiles.Exists(x => x.RefSkillOnTile != null && x.CloseTileRow >= curRow && x.CloseTileRow <= nextRow))
            {
                ApplyInnEventsOnStage("w17_stage_01A");
                return false;
            }
            else if (StageManager.Instance.TurnCount == 3 && !StageManager.Instance.IsOccuredEvent("w17_stage_01A"))
            {
                ApplyInnEventsOnStage("w17_stage_01B");
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Plays w17_stage_03 once when chote is staying; only when that does not fire do the
    /// turn-based quest checks run.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek17()
    {
        if (StageManager.Instance.IsOccuredEvent("w17_stage_03") == false)
        {
            var characters = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if (characters?.Exists(x => x.UName == _charUName_chote) ?? false)
            {
                return ApplyInnEventsOnStage("w17_stage_03");
            }
        }

        // Turns 6, 7 and 8 each check goal_t05s01_4 against the chote happening scheduled for that
        // turn; other turns do nothing and the hook returns false.
        switch (StageManager.Instance.TurnCount)
        {
            case 6:
                QuestManager.Instance.Check_OnlyCode("goal_t05s01_4", null, "hpn_specT05W1_choteh1");
                break;
            case 7:
                QuestManager.Instance.Check_OnlyCode("goal_t05s01_4", null, "hpn_specT05W1_choteh2");
                break;
            case 8:
                QuestManager.Instance.Check_OnlyCode("goal_t05s01_4", null, "hpn_specT05W1_choteh3");
                break;
        }
        return false;
    }

    /// <summary>
    /// Battle warning on easy difficulty only: if chote is ready for battle, w17_stage_02C plays
    /// and true is returned regardless of the apply result.
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek17()
    {
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY)
        {
            if (CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == _charUName_chote))
            {
                ApplyInnEventsOnStage("w17_stage_02C");
                return true;
            }
        }
        return false;
    }

    private void SInnE_diagW18_S_03A_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        // Game-over popup for the first week-18 quest; a missing quest reaches the popup as null.
        Quest curQuestItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s02_1");
        GameOverPopup.Instance.ShowWhenQuestFails(curQuestItem);
    }

    private void SInnE_diagW18_S_04_E()
    {
        int curTurnCount = StageManager.Instance.TurnCount;
        // Both week-18 quests are drawn on the next turn.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s02_2", StageManager.Instance.TurnCount + 1);
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s02_4", StageManager.Instance.TurnCount + 1);
    }

    private void SInnE_diagW18_S_03B_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest curQuestItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s02_2");
        GameOverPopup.Instance.ShowWhenQuestFails(curQuestItem);
    }

    private void SInnE_diagW18_S_09_E()
    {
        // Clears goal_t05s02_2 directly instead of through its normal conditions, then turns the
        // event spines off.
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t05s02_2");
        StageManager.Instance.SetSpinesForEvent(false);
    }

    private bool CheckUnavailableExecuteMoveWithEventForWeek18()
    {
        // While goal_t05s02_2 is in progress and a seaside unit can enter without battle, the
        // battle exception is set; the hook always returns false, so the move is never blocked.
        if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_2")
         && CharacterManager.Instance.HasReadyToEnterWithoutBattle(CampType.SEASIDE))
        {
            CharacterManager.Instance.SetBeInBattleExceptionForStoryEvent();
        }
        return false;
    }

    /// <summary>
    /// Plays w18_stage_04 once, the first time chever is staying this period.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek18()
    {
        if (StageManager.Instance.IsOccuredEvent("w18_stage_04") == false)
        {
            var characters = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if (characters?.Exists(x => x.UName == _charUName_chever) ?? false)
            {
                return ApplyInnEventsOnStage("w18_stage_04");
            }
        }
        return false;
    }

    /// <summary>
    /// Fixed turn-to-event map for the result phase: turn 5 gives 05, 6 gives 06, 7 gives 09 and 8
    /// gives 10; any other turn returns false.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek18()
    {
        if (StageManager.Instance.TurnCount == 5)
        {
            return ApplyInnEventsOnStage("w18_stage_05");
        }
        else if (StageManager.Instance.TurnCount == 6)
        {
            return ApplyInnEventsOnStage("w18_stage_06");
        }
        else if (StageManager.Instance.TurnCount == 7)
        {
            return ApplyInnEventsOnStage("w18_stage_09");
        }
        else if (StageManager.Instance.TurnCount == 8)
        {
            return ApplyInnEventsOnStage("w18_stage_10");
        }
        return false;
    }

    /// <summary>
    /// Easy-mode battle warnings. With goal_t05s02_1 in progress a warning needs chever
    /// battle-ready; with goal_t05s02_2 in progress it plays regardless. Because of the else-if,
    /// when quest 1 is in progress but chever is not ready, quest 2 is never tested.
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek18()
    {
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY)
        {
            if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_1"))
            {
                if (CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == _charUName_chever))
                {
                    ApplyInnEventsOnStage("w18_stage_02A");
                    return true;
                }
            }
            else if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_2"))
            {
                ApplyInnEventsOnStage("w18_stage_02B");
                return true;
            }
        }
        return false;
    }

    private void SInnE_W19_S_00_END_E()
    {
        InnManagerOnStage.Instance.AttachSupEffectForNoTrip(WorkerType.SARA, 11);
    }

    private void SInnE_diagW19_S_03_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest curQuestItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s03_1");
        GameOverPopup.Instance.ShowWhenQuestFails(curQuestItem);
    }

    private void SInnE_diagW19_S_19_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest curQuestItem;
        // On day 2 the failed quest is goal_t05s03_2; on any other day it is goal_t05s03_5.
        if(StageManager.Instance.DayCount == 2)
        {
            curQuestItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s03_2");
        }
        else 
        {
            curQuestItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s03_5");
        }
        GameOverPopup.Instance.ShowWhenQuestFails(curQuestItem);
    }

    private void SInnE_diagW19_S_05_E()
    {
        // Two happenings on the next two turns and the quest on the next turn; at turn 4 that is
        // chebur1 at 5, chebur2 at 6 and the quest at 5.
        int curTurnofWeek = StageManager.Instance.TurnCount;

        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W3_chebur1", curTurnofWeek + 1);
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W3_chebur2", curTurnofWeek + 2);

        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s03_2", curTurnofWeek + 1);
    }

    private void SInnE_diagW19_S_09_E()
    {
        // Same forced clear as week 18, here for goal_t05s03_2.
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t05s03_2");
        StageManager.Instance.SetSpinesForEvent(false);
    }

    private void SInnE_diagW19_S_12_E()
    {
        // chebur3 lands two turns out while the quest lands one turn out; at turn 8 the quest is
        // at 9 and chebur3 at 10. The week-19 result hook reads the choice made on chebur3 at turn
        // 10.
        int curTurnOfWeek = StageManager.Instance.TurnCount;

        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT05W3_chebur3", curTurnOfWeek + 2);

        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s03_5", curTurnOfWeek + 1);
    }

    private void SInnE_diagW19_S_14_E()
    {
        ApplyInnEventsOnStage("w19_stage_14T");
    }

    private void SInnE_diagW19_S_16_E()
    {
        QuestManager.Instance.MakeQuestClearForSpecialEvent("goal_t05s03_5");
        StageManager.Instance.SetSpinesForEvent(false);
    }

    /// <summary>
    /// Four checks run in order each move: the seaside battle exception, w19_stage_11 at turn 8,
    /// w19_stage_17 at turn 12, then the Sara-cost check. Only the last can block the move by
    /// returning true.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek19()
    {
        if ((QuestManager.Instance.IsInProgressQuest("goal_t05s03_2")
         || QuestManager.Instance.IsInProgressQuest("goal_t05s03_5"))
                 && CharacterManager.Instance.HasReadyToEnterWithoutBattle(CampType.SEASIDE))
        {
            CharacterManager.Instance.SetBeInBattleExceptionForStoryEvent();
        }
        if (StageManager.Instance.TurnCount == 8)
        {
            ApplyInnEventsOnStage("w19_stage_11");
        }
        if (StageManager.Instance.TurnCount == 12)
        {
            ApplyInnEventsOnStage("w19_stage_17");
        }
        // Skipped on the final turn, when TurnCount is no longer below WholeTurnLength.
        if (StageManager.Instance.TurnCount < HappeningCaseManager.Instance.WholeTurnLength)
        {
            var cases = HappeningCaseManager.Instance.GetReservedHpnCasesWithNeedTripItem();
            if (cases != null && cases.Count > 0)
            {
                // If any reserved happening needs a Sara cost above 0, the tutorial event plays
                // and every such card is highlighted; with two reserved cases of which one costs
                // Sara 1, one card is lit and the move is held.
                if (cases.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0))
                {
                    ApplyInnEventsOnStage("w19_stage_01A");
                    var casesNeedTripItem = cases.FindAll(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0);
                    for (int i = 0; i < casesNeedTripItem.Count; i++)
                    {
                        StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.HAPPENING, casesNeedTripItem[i].UName, true);
                    }
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// w19_stage_05 plays once when chote or chever is staying; if it fired, the turn-8 event is
    /// not tried in the same call.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek19()
    {
        if (StageManager.Instance.IsOccuredEvent("w19_stage_05") == false)
        {
            var characters = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if (characters?.Exists(x => x.UName == _charUName_chote || x.UName == _charUName_chever) ?? false)
            {
                return ApplyInnEventsOnStage("w19_stage_05");
            }
        }
        
        if (StageManager.Instance.TurnCount == 8)
        {
            return ApplyInnEventsOnStage("w19_stage_12");
        }
        return false;
    }

    /// <summary>
    /// Result-phase map for week 19: turns 5, 7, 11 and 12 map to one event each.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek19()
    {
        if (StageManager.Instance.TurnCount == 5)
        {
            return ApplyInnEventsOnStage("w19_stage_06");
        }
        else if (StageManager.Instance.TurnCount == 7)
        {
            return ApplyInnEventsOnStage("w19_stage_09");
        }
        else if (StageManager.Instance.TurnCount == 10)
        {
            // Turn 10 picks the follow-up from the choice taken on chebur3; a name matching none
            // of the three cases leaves the switch and the hook returns false.
            string targetHpnCaseUName = HappeningCaseManager.Instance.FindCopedItemName("hpn_specT05W3_chebur3", true);
            UnityEngine.Debug.Log(targetHpnCaseUName);
            switch (targetHpnCaseUName)
            {
                case "hpnS_t05w3_chebur3_choice1": return ApplyInnEventsOnStage("w19_stage_15A1");
                case "hpnS_t05w3_chebur3_choice2": return ApplyInnEventsOnStage("w19_stage_15B1");
                case "hpnS_t05w3_chebur3_choice3": return ApplyInnEventsOnStage("w19_stage_15C1");
            }
        }
        else if (StageManager.Instance.TurnCount == 11)
        {
            return ApplyInnEventsOnStage("w19_stage_16");
        }
        else if (StageManager.Instance.TurnCount == 12)
        {
            return ApplyInnEventsOnStage("w19_stage_18");
        }
        return false;
    }

    /// <summary>
    /// Easy-mode warning when chote or chever is ready for battle; true is returned even if the
    /// apply does not succeed.
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek19()
    {
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY)
        {
            if (CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == _charUName_chote || x.UName == _charUName_chever))
            {
                ApplyInnEventsOnStage("w19_stage_02");
                return true;
            }
        }
        return false;
    }

    private bool HasRestrictionByTutorialAtExitManageInnForWeek20()
    {
        // Blocks leaving manage-inn until mountain room capacity totals at least 6; rooms of 2, 2
        // and 1 sum to 5 and trigger the event, and an empty room list sums to 0 and triggers it
        // too.
        if (LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RoomTiles.Sum(x => x.Capacity) < 6)
        {
            return ApplyInnEventsOnIntermission("w20_lobby_01a");
        }
        return false;
    }

    private bool HasRestrictionStartingStageByTutorialForWeek20()
    {
        // Stage start is blocked by the same capacity rule as leaving manage-inn.
        if (HasRestrictionByTutorialAtExitManageInnForWeek20()) return true;
        return false;
    }

    private void SInnE_diagW20_S_01_E()
    {
        // Highlights the meeting happening card and attaches the Sara no-trip effect with the
        // value 7.
        StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.HAPPENING, "hpn_specT05W4_meeting0", true);
        InnManagerOnStage.Instance.AttachSupEffectForNoTrip(WorkerType.SARA, 7);
    }

    private void SInnE_diagW20_S_01A_E()
    {
        StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.HAPPENING, "hpn_specT05W4_meeting0", true);
    }

    private void SInnE_diagW20_S_03_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest curQuestItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s04_1");
        GameOverPopup.Instance.ShowWhenQuestFails(curQuestItem);
    }

    private void SInnE_diagW20_S_04_E()
    {
        // Reserves the goal_t05s04_2 quest mark on spawn data for chever's fans. The count is the
        // mountain camp's total capacity minus 2, capped by the _cheverFans length; capacity 6
        // with five fans gives fans 0 to 3. With capacity 2 or less the loop never runs.
        Quest quest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s04_2");

        for (int i = 0, maxCount = InnManagerOnStage.Instance.CampStat_Mou.MaxCapacity_All; i < maxCount - 2; i++)
        {
            if (i >= _cheverFans.Length) break;//방어 코드
            var chardata = TableDataManager.Instance.FindCharacterData(_cheverFans[i]);

            var spawnData = SpawnManager.Instance.FindCharSpawnData(chardata, 4, 6);
            spawnData.ReserveQuestMarkWhenSpawn(quest);
        }
    }

    private void SInnE_diagW20_S_06_E()
    {
        int curTurnCount = StageManager.Instance.TurnCount;
        // Draws goal_t05s04_3 for the next turn, then chains straight into w20_stage_07.
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t05s04_3", StageManager.Instance.TurnCount + 1);
        ApplyInnEventsOnStage("w20_stage_07");
    }

    private void SInnE_diagW20_S_09_QF_E()
    {
        Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - 이벤트 Post");
        Quest curQuestItem = QuestManager.Instance.AllQuestItems.Find(x => x.UName == "goal_t05s04_3");
        GameOverPopup.Instance.ShowWhenQuestFails(curQuestItem);
    }

    private void SInnE_diagW20_S_14_E()
    {
        SInnE_UnlockGalleryCG(799016);
    }

    private void SInnE_diagW20_S_16_E()
    {
    }

    /// <summary>
    /// At turn 8, an unreserved happening that would expire blocks the move with a toast and a
    /// notice; otherwise w20_stage_14 plays and the checks continue. The Sara-cost check after it
    /// matches week 19 and reuses the w19_stage_01A key.
    /// </summary>
    private bool CheckUnavailableExecuteMoveWithEventForWeek20()
    {
        if (StageManager.Instance.TurnCount == 8)
        {
            if (HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire)
            {
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_STAGE_ERROR_NOTCOPEDHPNS"));
                HappeningCaseManager.Instance.InformMustCopedHpns();
                return true;
            }
            ApplyInnEventsOnStage("w20_stage_14");
        }
        if (StageManager.Instance.TurnCount < HappeningCaseManager.Instance.WholeTurnLength)
        {
            var cases = HappeningCaseManager.Instance.GetReservedHpnCasesWithNeedTripItem();
            if (cases != null && cases.Count > 0)
            {
                if (cases.Exists(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0))
                {
                    ApplyInnEventsOnStage("w19_stage_01A");
                    var casesNeedTripItem = cases.FindAll(x => x.CurReservedHpnItem.GetTargetCostValue(CostType.SARA) > 0);
                    for (int i = 0; i < casesNeedTripItem.Count; i++)
                    {
                        StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.HAPPENING, casesNeedTripItem[i].UName, true);
                    }

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// w20_stage_06 plays once when chote or chever is staying; otherwise turn 6 gives w20_stage_11
    /// and turn 7 gives w20_stage_13.
    /// </summary>
    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek20()
    {
        if (StageManager.Instance.IsOccuredEvent("w20_stage_06") == false)
        {
            var characters = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
            if (characters?.Exists(x => x.UName == _charUName_chote || x.UName == _charUName_chever) ?? false)
            {
                return ApplyInnEventsOnStage("w20_stage_06");
            }
        }
        
        if (StageManager.Instance.TurnCount == 6)
        {
            return ApplyInnEventsOnStage("w20_stage_11");
        }
        else if (StageManager.Instance.TurnCount == 7)
        {
            return ApplyInnEventsOnStage("w20_stage_13");
        }
        return false;
    }

    /// <summary>
    /// Only turn 8 has a result-phase event this week.
    /// </summary>
    private bool CheckEvent_OnEnter_ResultForWeek20()
    {
        if (StageManager.Instance.TurnCount == 8)
        {
            return ApplyInnEventsOnStage("w20_stage_15");
        }
        return false;
    }

    /// <summary>
    /// Easy-mode warnings tried in order: chote or chever battle-ready gives 02, otherwise an
    /// in-progress goal_t05s04_3 gives 08. Unlike earlier weeks, the apply result is returned.
    /// </summary>
    public bool ShowEventToAlertBattleOnWeek20()
    {
        if (RecordDataManager.Instance.GetCurDifficulty == DifficultyType.EASY)
        {
            if (CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.UName == _charUName_chote || x.UName == _charUName_chever))
            {
                return ApplyInnEventsOnStage("w20_stage_02");
            }

            if (QuestManager.Instance.IsInProgressQuest("goal_t05s04_3"))
            {
                return ApplyInnEventsOnStage("w20_stage_08");
            }
        }
        return false;
    }

    /// <summary>
    /// On turn 5, weather skills cannot be set on mountain rows above 8; row 9 is refused and row 8
    /// is allowed. Seaside, and every other turn, are always allowed.
    /// </summary>
    private bool CheckAvailableForSetWetherSkillOnStoryWeek19(int closeTileRow, CampType camp)
    {
        if (StageManager.Instance.TurnCount == 5)
        {
            if (camp == CampType.MOUNTAIN && closeTileRow > 8)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Chote and chever get weight 100 in week 19, everyone else 0.
    /// </summary>
    private int GetPriorityForPickVisitorsOnStoryWeek19(string uName)
    {
        if (uName == _charUName_chote || uName == _charUName_chever)
        {
            return 100;
        }
        else
        { return 0; }
    }

    /// <summary>
    /// Multi-stay guests are tested first, so a name in both arrays gets 100 rather than 90.
    /// </summary>
    private int GetPriorityForPickVisitorsOnStoryWeek20(string uName)
    {
        if (System.Array.Exists(_multiStayGuests, x => x == uName))
        {
            return 100;
        }
        else if (System.Array.Exists(_cheverFans, x => x == uName))
        {
            return 90;
        }
        else
        { return 0; }
    }

    /// <summary>
    /// Applies only to tiles with index below 6: while any of slots 6 to 11 in the same camp can
    /// still be expanded, the intermission event plays and true is returned whatever the apply
    /// result.
    /// </summary>
    private bool HasRestrictByStoryEventOnChap05(int tilePosIndex, int boughtStep, int ownStep, int unlockStep, CampType camp)
    {
        if (tilePosIndex < 6)
        {
            for (int i = 6; i <= 11; i++)
            {
                if (InnTileManager.Instance.IsExpandable(i, camp, true))
                {
                    ApplyInnEventsOnIntermission("w18_lobby_tc05");
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same closed-panel redirect as the week-17 guidance, then lights every expandable mountain
    /// slot from 6 to 11.
    /// </summary>
    private void SInnE_diagW20_LB01A_E()
    {
        if (!InnLobbyView.Instance.manageInn.IsOpened)
        {
            SInnE_HighligntManageRooms();
            return;
        }

        for (int i = 6; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN, true))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, i);
            }
        }
    }

    /// <summary>
    /// Lights expandable slots 6 to 11 in both camps and, unlike the week-17 and week-20 guidance,
    /// does not check first that the panel is open.
    /// </summary>
    private void SInnE_diagW18_TC05_E()
    {
        for (int i = 6; i <= 11; i++)
        {
            if (InnTileManager.Instance.IsExpandable(i, CampType.MOUNTAIN, true))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, i);
            }
            if (InnTileManager.Instance.IsExpandable(i, CampType.SEASIDE, true))
            {
                InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, i);
            }
        }
    }

    private void SInnE_diagW21_LB01_E()
    {
    }

    private bool HasRestrictionByTutorialAtExitManageInnForChap06()
    {
        // When the chapter-6 flag is set, the result of the intermission event decides the
        // restriction.
        if (HasRestrictionStartingStageByTutorialOnChap06)
        {
            return ApplyInnEventsOnIntermission("w21_lobby_tc06a");
        }

        return false;
    }

    private bool HasRestrictionStartingStageByTutorialForChap06()
    {
        // Starting the stage uses the same chapter-6 rule as leaving manage-inn.
        if (HasRestrictionByTutorialAtExitManageInnForChap06()) return true;
        return false;
    }


    private void SInnE_diagW21_S_02_E()
    {
        int curTurnCount = StageManager.Instance.TurnCount;
        // A mountain visitor staying this period gives the mountain heatwave next turn; no such
        // visitor, or a null list, gives the seaside one.
        if (CharacterManager.Instance.FindVisitorsInStayingCurPeriod()?.Exists(x => x.Camp == CampType.MOUNTAIN) ?? false)
        { HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT06W2_heatwaveM", curTurnCount + 1); }
        else
        { HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable("hpn_specT06W2_heatwaveS", curTurnCount + 1); }
    }

    private void SInnE_diagW21_S_03AB_E()
    {
        // The seaside heatwave is tested first, so if both have occurred only its card is lit.
        if(HappeningCaseManager.Instance.HasOccuredHpn("hpn_specT06W2_heatwaveS"))
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.HAPPENING, "hpn_specT06W2_heatwaveS", true);
        else if (HappeningCaseManager.Instance.HasOccuredHpn("hpn_specT06W2_heatwaveM"))
            StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.HAPPENING, "hpn_specT06W2_heatwaveM", true);
    }

    private bool CheckEvent_OnExecuteAfterUnitEnterInn_EnterInnForWeek21()
    {
        // w21_stage_02 needs 01 to have played, runs at most once, and never at night.
        if (StageManager.Instance.CurPeriodOfDay != PeriodOfDay.NIGHT && StageManager.Instance.IsOccuredEvent("w21_stage_01") && StageManager.Instance.IsOccuredEvent("w21_stage_02") == false)
        {
            return ApplyInnEventsOnStage("w21_stage_02");
        }
        return false;
    }

    private void SInnE_diagW23_S_01_E()
    {
        // Chains into w23_stage_t01, whose effect below then queues w23_stage_02.
        ApplyInnEventsOnStage("w23_stage_t01");
    }

    private void SInnE_diagW23_S_T01_E()
    {
        ApplyInnEventsOnStage("w23_stage_02");
    }

    private void SInnE_diagW24_S_01_E()
    {
        StageView.Instance.HighlightButtonsForTutorial((int)DoubleCardType.HAPPENING, "hpn_specT06W4_vacation", true);
    }

    private void SInnE_diagW24_S_02_E()
    {
        SInnE_UnlockGalleryCG(799018);
    }

    private void SInnE_diagW24_S_03_E()
    {
        SInnE_UnlockGalleryCG(799019);
    }

    private void SInnE_diagW24_S_05_E()
    {
        // The unlimited-AP effect is added before the next tutorial event plays.
        AddSupFxToInnForUnlimitedAP_Week24();
        ApplyInnEventsOnStage("w24_stage_t01");
    }
}
