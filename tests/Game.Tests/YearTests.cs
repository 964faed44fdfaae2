using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The year's last week played once from the start, as the save view's new game starts it, and on to the story's end:
/// the lobby's goals menu and a room stepped up, the week's tutorial and story events, the month's goals (one of every
/// kind), the twelfth month's result, the epilogue lobby's two dialogues, the epilogue, the yearly result and the
/// finished story's save. What the game computed is recorded for the tests below.
/// </summary>
public class YearPlay : GameTest
{
    public readonly List<string> Exceptions = new();
    public readonly HashSet<string> Seen = new();              // what happened, by name
    public readonly Dictionary<string, object> Values = new(); // what the game computed, by name

    static bool Occured(string innEvent) => RecordDataManager.Instance.IsOccuredEvent(innEvent);
    void See(string name, bool happened) { if (happened) Seen.Add(name); }

    public YearPlay()
    {
        GamePlayer.NewGame(48);

        // The lobby's goals menu shows a row for each of the month's goals; the player steps a room up, which the
        // month's room goal counts. Each goal's state is seen from here to the month's result.
        var goals = RecordDataManager.Instance.CurThemeInfo.CurMonGoals;
        var seen = goals.ToDictionary(g => g, g => new HashSet<string>());
        void SeeGoals() { foreach (var g in goals) seen[g].Add($"{g.MgCondState} {g.CurValueForCheck_Sum} {g.CheckAction?.RefStrForProgressInfo}"); }
        SeeGoals();
        var lobby = Object.FindObjectOfType<InnLobbyView>();
        lobby.ShowMGoalPopup();
        Seconds(1);
        Values["GoalRows"] = (goals.Count, lobby.monthlyGoal.GetComponentsInChildren<UIMGoalItem>().Length);
        lobby.GoBack();
        Seconds(1);
        lobby.ShowManageInnMenu();
        Seconds(1);
        var room = Enumerable.Range(0, 13).Select(pos => InnTileManager.Instance.FindTileSpaceForUIInnBoard(pos, CampType.MOUNTAIN))
            .First(space => space != null && space.IsRoomSpace && space.HasPurchasableThisWeek && InnTileManager.Instance.CheckEnoughToBuyExceptTokens(space.PurchasableRoomTile));
        lobby.manageInn.SelectTileAndShowDetail(room);
        lobby.manageInn.BoardTileDetail.ClickExpandButton();
        Seconds(1);
        lobby.GoBack();
        Seconds(1);
        SeeGoals();

        // The week's stage: the tutorial holds the first move until both skills it names are placed; a later event
        // keeps Sara's promotion off for the rest of the week.
        GamePlayer.EnterStage();
        GamePlayer.PlayStage(() =>
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            SeeGoals();
            var promote = SkillManager.Instance.MoveSkills.Find(x => x.GroupID == (int)SkillGroup.M_S_PROMOTE);
            See("PromoteBanned", StageManager.Instance.IsOccuredEvent("w48_stage_03") && promote?.State == SkillState.CANT_USE_NOW);
            See("BothPlacedOnTheFirstTurn", StageManager.Instance.TurnCount == 1 && SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_S_PROMOTE)
                && SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_L_SINGLE_02));
            return true;
        });
        foreach (var innEvent in new[] { "w48_stage_01A", "w48_stage_01Aa", "w48_stage_03" })
            See(innEvent, Occured(innEvent));

        // The twelfth month's result, then the epilogue lobby.
        Values["AfterWeek"] = ViewLoader.Instance.CurrentViewType;
        Values["ThemeRank"] = RecordDataManager.Instance.RecordData.themeProgressInfos[11].themeRank;
        Values["Goals"] = goals.Select(g => (g.CheckAction?.GetType().Name, g.State, g.MgCondState, seen[g].Count > 1)).ToArray();
        See("chapter_12", SteamUserStats.GetAchievement("chapter_12", out bool achieved) && achieved);
        Seconds(10);
        MonthlyResultView.Instance.ClickButtonClose();
        Seconds(5);
        Values["AfterMonth"] = ViewLoader.Instance.CurrentViewType;

        // The lobby's two dialogues, the second after its scenery changes; then the epilogue.
        for (int second = 0; second < 60 && ViewLoader.Instance.CurrentViewType == ViewType.EpilogueLobbyView; second++)
        {
            See("FirstDialogue", DialogueManager.isActive && Occured("w48_last_01") && !Occured("w48_last_02"));
            GamePlayer.AnswerDialogue();
            Seconds(1);
        }
        See("w48_last_01", Occured("w48_last_01"));
        See("w48_last_02", Occured("w48_last_02"));
        Values["AfterLobby"] = ViewLoader.Instance.CurrentViewType;
        Seconds(5);
        // The player holds Submit until the skip button's press runs out, which ends the epilogue.
        var submit = Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit");
        submit.Press();
        Seconds(4);
        submit.Release();
        Seconds(3);

        // The yearly result, from the months' ranks; its close opens the save view for the finished story.
        Values["AfterEpilogue"] = ViewLoader.Instance.CurrentViewType;
        Values["EpilogueVideo"] = Managers.Instance.CurTotalCollection.ColVideoFlags.TryGetValue(799913, out var video) && video.Item1;
        Values["YearRank"] = RecordDataManager.Instance.GetYearylResultInfos().YearRank;
        Seconds(10);
        YearlyResultView.Instance.ClickButtonClose();
        Seconds(3);
        Values["AfterYear"] = ViewLoader.Instance.CurrentViewType;
        Values["ForStoryClear"] = Object.FindObjectOfType<SaveLoadView>()?.IsForStoryClearData == true;
        Object.FindObjectsOfType<UISaveSlot>()[0].ClickBtn();
        Seconds(1);
        Object.FindObjectOfType<OkCancelPopup>().Ok();
        Seconds(1);
        var slot = ES3.Load<SaveSlotInfo>(DIConstants.SaveKeyPrefix_slotInfo + "01", DIConstants.SaveFilePath);
        Values["Saved"] = (slot.curWeek, slot.isStoryEndData);
        Values["StoryClear"] = RecordDataManager.Instance.RecordData.isStoryClearData;
        Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString()));
    }
}

/// <summary>The year's end, a last week's story events and its month's goals, from the one play above.</summary>
public class YearTests : GameTest, IClassFixture<YearPlay>
{
    readonly YearPlay _play;

    public YearTests(YearPlay play) { _play = play; }

    [Fact]
    public void TheLastWeeksTutorialWaitsForItsSkillsAndItsEventsRunTheirCallbacks()
    {
        Assert.Empty(_play.Exceptions);
        Assert.Contains("w48_stage_01A", _play.Seen);
        // The first move went on only once both skills that the tutorial names were placed.
        Assert.Contains("w48_stage_01Aa", _play.Seen);
        Assert.Contains("BothPlacedOnTheFirstTurn", _play.Seen);
        // The third event's callback keeps the promotion off for the rest of the week.
        Assert.Contains("w48_stage_03", _play.Seen);
        Assert.Contains("PromoteBanned", _play.Seen);
    }

    [Fact]
    public void TheTwelfthMonthsResultOpensTheEpilogueLobby()
    {
        Assert.Equal(ViewType.MonthlyResultView, _play.Values["AfterWeek"]);
        Assert.NotEqual(ThemeRank.NONE, _play.Values["ThemeRank"]);
        Assert.Contains("chapter_12", _play.Seen);
        Assert.Equal(ViewType.EpilogueLobbyView, _play.Values["AfterMonth"]);
    }

    [Fact]
    public void TheLastMonthsGoalsOfEveryKindShowInTheLobbyAreCountedInPlayAndJudgedAtItsEnd()
    {
        var (goalCount, rows) = ((int, int))_play.Values["GoalRows"];
        Assert.Equal(goalCount, rows);
        var goals = ((string check, MgState state, MgCondState verdict, bool counted)[])_play.Values["Goals"];
        var kinds = typeof(MgCondition).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MgCondition))).Select(t => t.Name);
        Assert.Equal(kinds.OrderBy(x => x), goals.Select(g => g.check).Distinct().OrderBy(x => x));
        Assert.All(goals, g => Assert.True(g.state == MgState.DONE && g.verdict != MgCondState.NOT_YET, g.check));
        // Each condition's check ran in play, but a chapter's clear's, which has nothing to count before the result.
        Assert.All(goals.Where(g => g.check != nameof(MgCondition_ClearChap)), g => Assert.True(g.counted, g.check));
    }

    [Fact]
    public void TheEpilogueLobbyPlaysItsTwoDialoguesAndGoesOnToTheEpilogueAndTheYearlyResult()
    {
        Assert.Contains("FirstDialogue", _play.Seen);
        Assert.Contains("w48_last_01", _play.Seen);
        Assert.Contains("w48_last_02", _play.Seen);
        Assert.Equal(ViewType.EpilogueView, _play.Values["AfterLobby"]);
        Assert.Equal(ViewType.YearlyResultView, _play.Values["AfterEpilogue"]);
        // The epilogue's video is in the collection.
        Assert.Equal(true, _play.Values["EpilogueVideo"]);
        Assert.NotEqual(ThemeRank.NONE, _play.Values["YearRank"]);
    }

    [Fact]
    public void TheFinishedStoryIsSavedToTheSlotThePlayerPicks()
    {
        Assert.Equal(ViewType.SaveLoadView, _play.Values["AfterYear"]);
        Assert.Equal(true, _play.Values["ForStoryClear"]);
        Assert.Equal((48, true), _play.Values["Saved"]);
        Assert.Equal(true, _play.Values["StoryClear"]);
        Assert.Empty(_play.Exceptions);
    }
}
