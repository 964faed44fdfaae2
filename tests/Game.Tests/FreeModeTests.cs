using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A free run, played once from the title's extras: its staff, its first day, back to the title (which saves it) and
/// on again from its save; the week cleared (the stage's test button) and a room bought in its shop, the next week on
/// the room, and stepped up in the next week's shop; the fourth week's heatwave, whose wispie stays out longer; the
/// fifth week's special event, its officer and its investigation; then the run settled into its result. What the game
/// computed is recorded for the tests below.
/// </summary>
public class FreeRunPlay : GameTest
{
    public readonly List<string> Exceptions = new();
    public readonly Dictionary<string, object> Values = new();

    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();
    static ViewType View => ViewLoader.Instance.CurrentViewType;
    void Set(string name, object value) => Values[name] = value;

    public FreeRunPlay()
    {
        try { Play(); }
        finally { Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString())); }
    }

    internal static void OpenFreeMode(bool toContinue, DifficultyType difficulty = DifficultyType.EASY)
    {
        Live<TitleView>().PopupExtras();
        Seconds(2);
        Live<ExtrasView>().GoFreemode();
        Seconds(2);
        for (int step = 0; step < (int)difficulty; step++) Live<FreeModeView>().DifficultyUp();
        if (toContinue) Live<FreeModeView>().HoverContinue();
        Live<FreeModeView>().ClickToStart();
        Seconds(1);
        if (toContinue) Live<OkCancelPopup>().Ok();
        Seconds(15);
        Live<CameraControl>().OnFinishStartAnimation();
        Seconds(20);
    }

    // Back to the title, which saves the run, and on again from its save: the day's start.
    static void BackToTitleAndContinue()
    {
        StageView.Instance.OpenMenuPopup(StageMenuTab.SYSTEM);
        Seconds(1);
        Live<StageMenuSystemTab>().ClickReturnToTitle();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(5);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
        OpenFreeMode(true);
    }

    // The stage's test button clears the week; its result goes on to its shop, then into the next week.
    static void ClearWeek(Action shop = null)
    {
        // From a day's start, where the move waits for the player; the result opens when the week is cleared.
        GamePlayer.PlayStage(() => !(PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.IsRequireUserReady), lastChoice: true);
        StageView.Instance.OnClickDevStageClearBtn();
        for (int second = 0; second < 30 && Live<GameResultPopup_FM>() == null; second++) Seconds(1);
        Seconds(10);
        GameResultPopup_FM.Instance.ClickToNext();
        Seconds(3);
        shop?.Invoke();
        GameResultPopup_FM.Instance.ClickToNext();
        Seconds(10);
    }

    void Play()
    {
        GamePlayer.Boot();
        OpenFreeMode(false);
        Set("Stage", (View, StageView.Instance.IsFreeMode, FM_StageManager.Instance.CurWeek));
        Set("Staff", new[] { WorkerType.SARA, WorkerType.BUTTER, WorkerType.BAMI, WorkerType.MAY }.All(staff => WorkerManager.Instance.FindStaff(staff) != null));

        // Into the second day, then back to the title (which saves the run) and on again from its save.
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek < 6, lastChoice: true);
        var guests = SpawnManager.Instance.AllCharSpawnData.ConvertAll(data => data.SpawnID);
        string[] happenings = HappeningCaseManager.Instance.GetHpnDrawIDsPerTurn();
        var quests = QuestManager.Instance.AllQuestItems.ConvertAll(quest => quest.UName);
        BackToTitleAndContinue();
        Set("Continued", (StageView.Instance.IsFreeMode, FM_StageManager.Instance.TurnCountOnWeek, FM_StageManager.Instance.TurnCountTotal, PhaseManager.Instance.CurrentType));
        Set("SameGuests", guests.SequenceEqual(SpawnManager.Instance.AllCharSpawnData.ConvertAll(data => data.SpawnID)));
        Set("SameHappenings", HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Count > 0 && happenings.SequenceEqual(HappeningCaseManager.Instance.GetHpnDrawIDsPerTurn()));
        Set("SameQuests", quests.Count > 0 && quests.SequenceEqual(QuestManager.Instance.AllQuestItems.ConvertAll(quest => quest.UName)));

        // The week cleared, its shop sells a room; the next week's stage has it at its own space, and its guests check out.
        FmWeeeklyRewardInfos[] rewards = FM_StageManager.Instance.GetThisWeeklyRewardInfos;
        int room = -1;
        ClearWeek(() =>
        {
            rewards = FM_StageManager.Instance.GetThisWeeklyRewardInfos;
            room = Array.FindIndex(rewards, r => r.wrType == WrCompoType.ROOM);
            GameResultPopup_FM.Instance.GetComponentsInChildren<UIGameResultShopItem_FM>(true)[room].ClickToBuy();
            Set("RoomBought", FM_StageManager.Instance.GetThisWeeklyRewardInfos[room].isBought);
        });
        Set("SecondWeek", FM_StageManager.Instance.CurWeek);
        Set("RoomOnStage", (rewards[room].refValue1, InnTileManager.Instance.FindRoomTileAtStage((sbyte)rewards[room].refValue1, (int)rewards[room].camp)?.PosIndex));
        // The second day's morning, after the first day's checkout (the test button clears a week from a day's start).
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek < 5 || PhaseManager.Instance.CurrentType != PhaseType.Move, lastChoice: true);
        Set("CheckedOut", (FM_StageManager.Instance.TurnCountOnWeek, InnManagerOnStage.Instance.CampStat_Mou.TotalVisit + InnManagerOnStage.Instance.CampStat_Sea.TotalVisit));

        // The next week's shop steps that room up (bought again where the shop offers it, else as its reward does): the
        // third week's enter-inn board holds one tile a room, the stepped one among them.
        var (space, camp) = (rewards[room].refValue1, rewards[room].camp);
        FM_TileSpace spaceOfRoom = InnTileManager.Instance.FindFmTileSpace(space, camp);
        string firstStep = spaceOfRoom.CurSetRoomTile.UName;
        ClearWeek(() =>
        {
            int again = Array.FindIndex(FM_StageManager.Instance.GetThisWeeklyRewardInfos, r => r.wrType == WrCompoType.ROOM && r.refValue1 == space && r.camp == camp && !r.isBought);
            if (again >= 0) GameResultPopup_FM.Instance.GetComponentsInChildren<UIGameResultShopItem_FM>(true)[again].ClickToBuy();
            if (spaceOfRoom.CurSetRoomTile.UName == firstStep) spaceOfRoom.TryToGetInnTile(space);
        });
        var board = EnterInnInfoPopup.Instance.GetComponentsInChildren<UIBoardTileOnStage>(true).Select(tile => tile.name).OrderBy(name => name);
        var rooms = new[] { CampType.MOUNTAIN, CampType.SEASIDE }.SelectMany(InnTileManager.Instance.RoomTilesOnBoardOrderByUID);
        Set("SteppedBoard", (spaceOfRoom.CurSetRoomTile.UName != firstStep, board.SequenceEqual(rooms.Select(tile => "tile_" + tile.BuildID).OrderBy(name => name))));

        // On, the fourth week's heatwave day: a wispie that a skill sends out that day stays out the heatwave's turns
        // longer.
        ClearWeek();
        Set("FourthWeek", FM_StageManager.Instance.CurWeek);
        GamePlayer.PlayStage(() => !(InnManagerOnStage.Instance.GetWispieCoondownIncValue > 0 && PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.IsRequireUserReady), lastChoice: true);
        int heatwave = InnManagerOnStage.Instance.GetWispieCoondownIncValue;
        int turn = FM_StageManager.Instance.TurnCountOnWeek;
        MoveSkill skill = SkillManager.Instance.MoveSkills.Find(s => s.CostType == CostType.WISPIE && s.State == SkillState.NORMAL && s.IsSelectable(true));
        SkillManager.Instance.TryToExcuteMoveSkill(skill);
        Seconds(1);
        Array.Find(Object.FindObjectsOfType<SkillTile>(), tile => tile.IsSelectable).TryToReserveInnMoveSkillOnRow();
        Seconds(1);
        Set("SkillReserved", skill.State);
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek == turn, lastChoice: true);
        Worker wispie = WorkerManager.Instance.WispieWorkers.Find(worker => worker.IsWorkingFor(skill.UName, nameof(MoveSkill)));
        Set("Heatwave", (heatwave, skill.AreaDuration + heatwave, wispie?.RemainedTurnToReturn));

        // On from the last day's morning (the test button clears a week from a day's start), the fifth week's special
        // event: the spec event's dialogue at its third turn sends an officer of each camp, the more famous first (the
        // seaside's on a tie), each with a quest that it come into the inn; coming in, an officer draws its camp's
        // investigation, whose first choice records that camp for the run's later special events.
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek < 17, lastChoice: true);
        ClearWeek();
        static HappeningCase Investigation() => HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Find(c => c.UName.StartsWith("hpn_fm_sprEX_") && c.IsDrawed);
        // The spec event has played by the fourth turn (a continue below starts the run's record of played events anew).
        GamePlayer.PlayStage(() => FM_StageManager.Instance.TurnCountOnWeek < 4, lastChoice: true);
        bool played = FM_StageManager.Instance.IsOccuredEvent("fm_speEX_01");
        // In an officer's battle at the door, once the battle is ready, the player sets the inn's guard on the officer's
        // camp. Where both officers still fall, the player goes back to the title and continues the run from its save, the
        // day's start before the last officer's battle, at most three times.
        static bool Failed(string side) => QuestManager.Instance.AllQuestItems.Find(quest => quest.UName == "goal_fm_sprEX_01_" + side)?.IsFailed == true;
        static BattleSkill Guard() => SkillManager.Instance.BattleSkills.Find(skill => skill.IsFriendly && skill.TargetType == BSkillTargetType.CAMP && skill.IsSelectable(true));
        static CharacterForBattle OfficerAtDoor() => PhaseManager.Instance.CurrentType == PhaseType.Battle && BattleWindow.Instance.gameObject.activeInHierarchy
            && SkillManager.Instance.CurReservedPlayerBattleSkill == null && Guard() != null
            ? BattleManager.Instance.AllBTCharacters.Find(unit => unit.Body?.UName.StartsWith("officer") == true) : null;
        for (int back = 0, round = 0; Investigation() == null && FM_StageManager.Instance.TurnCountOnWeek < 20 && round < 20; round++)
        {
            GamePlayer.PlayStage(() => Investigation() == null && FM_StageManager.Instance.TurnCountOnWeek < 20 && OfficerAtDoor() == null
                && !(Failed("M") && Failed("S") && back < 3), lastChoice: true);
            if (OfficerAtDoor() is CharacterForBattle officerAtDoor)
            {
                BattleWindow.Instance.SetReady();
                Seconds(1);
                SkillManager.Instance.TryToExcuteBattleSkill(Guard());
                Seconds(1);
                if (officerAtDoor.Camp == CampType.MOUNTAIN) BattleWindow.Instance.ClickToSelectCampMouForReservingSkill();
                else BattleWindow.Instance.ClickToSelectCampSeaForReservingSkill();
                Seconds(1);
            }
            else if (Failed("M") && Failed("S") && back++ < 3) BackToTitleAndContinue();
        }
        string side = Investigation()?.UName[^1..];
        CharacterInStage officer = CharacterManager.Instance.Characters.Find(c => c.UName == $"officer{side}_FM_sprEX1");
        Set("SpecialEvent", (FM_StageManager.Instance.CurWeek, played, side, officer?.UName));
        Set("Officer", (officer == null ? null : string.Join(",", officer.ActionController.SupFXsOnUnit.Select(fx => fx.UName + fx.Param).OrderBy(name => name)),
            QuestManager.Instance.AllQuestItems.Find(quest => quest.UName == "goal_fm_sprEX_01_" + side)?.IsSuccess));
        // The player decides it where the game waits for the move, its card enabled.
        GamePlayer.PlayStage(() => Investigation() != null && !(PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.IsRequireUserReady), lastChoice: true);
        Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), card => card.RefHpnCase == Investigation())?.ClickHappeningCard();
        Seconds(1);
        Live<HappeningDecisionPopup>()?.ClickHpnItem(0);
        Live<HappeningDecisionPopup>()?.Close();
        // Its result comes at a later turn's end, where each result's button shows once its animation, and the dialogue of
        // its result's event, have played.
        for (int page = 0; page < 8 && FM_StageManager.Instance.CurFmThemeInfo.RefParam == "" && FM_StageManager.Instance.TurnCountOnWeek < 20; page++)
        {
            GamePlayer.PlayStage(() => Live<HappeningResultPopup>() == null && FM_StageManager.Instance.TurnCountOnWeek < 20, lastChoice: true);
            for (int line = 0; line < 20 && GamePlayer.AnswerDialogue(); line++) Seconds(0.3f);
            Live<HappeningResultPopup>()?.Close();
            Seconds(3);
        }
        Set("Choice", (FM_StageManager.Instance.CurFmThemeInfo.RefParam, FM_StageManager.Instance.IsOccuredEvent($"fm_speEX_01{side}o")));

        // Settling the run shows its result.
        StageView.Instance.OpenMenuPopup(StageMenuTab.SYSTEM);
        Seconds(1);
        Live<StageMenuSystemTab>().ClickSettlementFreeMode();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(15);
        Set("ResultView", View);
    }
}

/// <summary>Free mode, from the one run above.</summary>
public class FreeModeTests : GameTest, IClassFixture<FreeRunPlay>
{
    readonly FreeRunPlay _play;

    public FreeModeTests(FreeRunPlay play) { _play = play; }

    T Value<T>(string name) => (T)_play.Values[name];

    [Fact]
    public void AFreeRunHasItsStaffContinuesFromItsSaveWithItsGuestsHappeningsAndQuests()
    {
        Assert.Empty(_play.Exceptions);
        Assert.Equal((ViewType.StageView, true, 1), Value<(ViewType, bool, int)>("Stage"));
        Assert.True(Value<bool>("Staff"));
        // The run stands at the saved day's first turn and waits for the player.
        Assert.Equal((true, 5, 5, PhaseType.Move), Value<(bool, int, int, PhaseType)>("Continued"));
        Assert.True(Value<bool>("SameGuests"));
        Assert.True(Value<bool>("SameHappenings"));
        Assert.True(Value<bool>("SameQuests"));
    }

    [Fact]
    public void AClearedWeeksShopSellsARoomThatTheNextWeekHas()
    {
        Assert.True(Value<bool>("RoomBought"));
        Assert.Equal(2, Value<int>("SecondWeek"));
        var (space, onStage) = Value<(int, int?)>("RoomOnStage");
        Assert.Equal(space, onStage);
        Assert.Equal(5, Value<(int, int)>("CheckedOut").Item1);
    }

    [Fact]
    public void ARoomSteppedUpALaterWeekIsOneTileOnTheStagesBoard()
    {
        Assert.Equal((true, true), Value<(bool, bool)>("SteppedBoard"));
    }

    [Fact]
    public void TheHeatwaveKeepsAWispieOutItsExtraTurns()
    {
        Assert.Equal(4, Value<int>("FourthWeek"));
        Assert.Equal(SkillState.RESERVED, Value<SkillState>("SkillReserved"));
        var (heatwave, expected, remained) = Value<(int, int, int?)>("Heatwave");
        Assert.True(heatwave > 0);
        Assert.Equal(expected, remained);
    }

    // The fifth week's spec event plays its special event: an officer that its callback sends comes with the
    // investigation and entrance effects and its quest, which it carries out by coming in; the investigation that it
    // draws is its camp's, and its first choice records that camp.
    [Fact]
    public void AFreeWeeksSpecialEventSendsItsOfficerWithItsQuestAndItsChoiceCounts()
    {
        var (week, played, camp, officer) = Value<(int, bool, string, string)>("SpecialEvent");
        Assert.Equal((5, true), (week, played));
        Assert.Equal($"officer{camp}_FM_sprEX1", officer);
        int investigation = TableDataManager.Instance.FindHappeningCaseData("hpn_fm_sprEX_" + camp).uid;
        Assert.Equal(($"sup_UnitEnterHpn{investigation},sup_UnitImmune,sup_UnitInvestigate", (bool?)true), Value<(string, bool?)>("Officer"));
        Assert.Equal((camp, true), Value<(string, bool)>("Choice"));
    }

    [Fact]
    public void SettlingTheRunShowsItsResult()
    {
        Assert.Equal(ViewType.FM_ResultView, Value<ViewType>("ResultView"));
    }

    // A hard week whose happenings the player pays for earns less than its gold goal: the game is over, says why, and
    // its button settles the run into its result.
    [Fact]
    public void AFreeWeekShortOfItsGoldIsOverAndSettlesTheRun()
    {
        GamePlayer.Seed = 3; // a seed whose hard week, its happenings paid, stays short of the goal whatever its battles draw
        try { GamePlayer.Boot(); } finally { GamePlayer.Seed = 2; }
        FreeRunPlay.OpenFreeMode(false, DifficultyType.HARD);
        GamePlayer.PlayStage(() => !GameOverPopup.Instance.IsOpened);
        Assert.True(GameOverPopup.Instance.IsOpened);
        Assert.True(InnManagerOnStage.Instance.FM_curGold < FM_StageManager.Instance.GoldGoalOnWeek);
        Assert.Equal(20, FM_StageManager.Instance.TurnCountOnWeek);
        Seconds(5);
        Assert.Equal(Localization.Get("STRSYS_UI_GAMEOVER_DESC_FAILED_FM_GOLD"), GameOverPopup.Instance.descText.text);

        GameOverPopup.Instance.Close();
        Seconds(15);
        Assert.Equal(ViewType.FM_ResultView, ViewLoader.Instance.CurrentViewType);
        Assert.Empty(UnityHost.Exceptions);
    }
}
