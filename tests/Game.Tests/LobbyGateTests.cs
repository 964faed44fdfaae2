using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The lobby's tutorial gates, played once: games started at the second, fifth and seventeenth weeks, whose player first
/// tries the stage twice with nothing built, then builds what the gate asks (as GamePlayer does) and goes on; the
/// seventeenth week's game is played on into the twentieth week, where the chestnuts' scripted stays are watched.
/// </summary>
public class LobbyGatesPlay : GameTest
{
    public readonly List<string> Exceptions = new();
    public readonly Dictionary<int, (ViewType view, string[] lines, ViewType entered)> Gates = new();
    // The facility each chestnut stays at, by week and turn (the turn's last reading, once the stay is chosen).
    public readonly Dictionary<(int week, int turn, string guest), FacilityType?> Stays = new();
    public string RouteAtTurnSix;                                       // what the nineteenth week's route names at turn 6
    public readonly Dictionary<string, string> RoutesAtNight = new();   // what the twentieth week's route names at its first night

    static ViewType View => ViewLoader.Instance.CurrentViewType;

    public LobbyGatesPlay()
    {
        foreach (int week in new[] { 2, 5, 17 })
        {
            GamePlayer.NewGame(week);
            Answer();
            Object.FindObjectOfType<InnLobbyView>().ClickToPreparations();
            Seconds(1);
            Answer();
            var lines = new string[2];
            for (int i = 0; i < 2; i++)
            {
                Object.FindObjectOfType<IntermissionStagePreparing>().EnterGame();
                Seconds(1);
                lines[i] = DialogueManager.isActive ? DialogueManager.nodeData?.comments?.FirstOrDefault() : null;
                Answer();
            }
            var refused = View;
            GamePlayer.EnterStage();
            Gates[week] = (refused, lines, View);
            if (week == 17) PlayTheFifthMonth();
            Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString()));
            UnityHost.Reset();
        }
    }

    static void Answer()
    {
        for (int i = 0; i < 60 && GamePlayer.AnswerDialogue(); i++) Seconds(0.5f);
    }

    // The seventeenth to the twentieth week, each entered through its lobby's gate. A game over (an essential quest's,
    // at a battle) sends the player back to the week's lobby, and the player enters that week again, until the twentieth
    // week has been played, within a bound on the entries.
    void PlayTheFifthMonth()
    {
        for (int entries = 0; entries < 8; entries++)
        {
            if (entries > 0) GamePlayer.EnterStage();
            bool twentieth = RecordDataManager.Instance.CurStageNum == 20;
            GamePlayer.PlayStage(() =>
            {
                if (View != ViewType.StageView) return false;
                int week = RecordDataManager.Instance.CurStageNum, turn = StageManager.Instance.TurnCount, period = (int)StageManager.Instance.CurPeriodOfDay;
                var tiles = InnTileManager.Instance;
                foreach (var guest in CharacterManager.Instance.Characters.Where(x => x.UName.StartsWith("chestnut")))
                {
                    sbyte pos = guest.FindFacilPos(period);
                    Stays[(week, turn, guest.UName)] = tiles.AllFacilTilesOnBoard.Find(x => x.PosIndex == pos && x.BelongingCamp == guest.Camp)?.FacilityType;
                    // They check in at turn 6 in this play, so the route's stay for that turn is asked of it then. The
                    // twentieth week's essential quest ends the game at any battle in the turns after they check in, which
                    // this player, who holds no camp back, often meets before their first night in the inn, so that week's
                    // night stay is asked at its first night.
                    if (week == 19 && turn == 6 && RouteAtTurnSix == null && guest.UName == "chestnutU01_Chap")
                        RouteAtTurnSix = Route(guest, PeriodOfDay.MIDDAY);
                    if (week == 20 && period == (int)PeriodOfDay.NIGHT && !RoutesAtNight.ContainsKey(guest.UName))
                        RoutesAtNight[guest.UName] = Route(guest, PeriodOfDay.NIGHT);
                }
                return true;
            });
            if (twentieth) return;
        }
    }

    // The facility that a chestnut's scripted route names for the period, or the exception that it throws.
    static string Route(CharacterInStage guest, PeriodOfDay period)
    {
        var tiles = InnTileManager.Instance;
        try { return tiles.AllFacilTilesOnBoard.Find(x => x.BuildID == tiles.FindRoomOrFacilToBeUsedForStaying(guest, period).Item2)?.FacilityType.ToString(); }
        catch (Exception e) { return e.GetType().Name; }
    }
}

/// <summary>The lobby's tutorial gates and the fifth month's chestnuts, from the one play above.</summary>
public class LobbyGateTests : GameTest, IClassFixture<LobbyGatesPlay>
{
    readonly LobbyGatesPlay _play;

    public LobbyGateTests(LobbyGatesPlay play) { _play = play; }

    [Fact]
    public void TheGatedLobbiesRefuseTheStageReplayingTheirEventUntilWhatTheyAskIsBuilt()
    {
        foreach (var (week, gateEvent) in new[] { (2, "w02_lobby_02"), (5, "w05_lobby_t3a"), (17, "w17_lobby_03") })
        {
            var (view, lines, entered) = _play.Gates[week];
            Assert.Equal(ViewType.InnLobbyView, view);
            Assert.All(lines, line => Assert.StartsWith($"DIAG_{gateEvent}_", line));
            Assert.Equal(ViewType.StageView, entered);
        }
    }

    [Fact]
    public void TheFifthMonthIsPlayedThroughWithTheChestnutsStayingWhereTheirRoutesSay()
    {
        Assert.Empty(_play.Exceptions);
        FacilityType? Stay(int week, int turn, string guest) => _play.Stays.GetValueOrDefault((week, turn, guest));
        // The seventeenth week: a cafe at midday, the tavern in the evening, a cafe at night.
        Assert.Equal(new FacilityType?[] { FacilityType.CAFE, FacilityType.TAVERN, FacilityType.CAFE }, new[] { 6, 7, 8 }.Select(t => Stay(17, t, "chestnutR02_Chap")));
        // The nineteenth: a restaurant at turn 6, a cafe at 7, the tavern at 8, a cafe at 12.
        Assert.Equal(nameof(FacilityType.RESTRAUNT), _play.RouteAtTurnSix);
        Assert.Equal(new FacilityType?[] { FacilityType.CAFE, FacilityType.TAVERN, FacilityType.CAFE }, new[] { 7, 8, 12 }.Select(t => Stay(19, t, "chestnutU01_Chap")));
        Assert.Equal(new FacilityType?[] { FacilityType.TAVERN, FacilityType.CAFE }, new[] { 8, 12 }.Select(t => Stay(19, t, "chestnutR02_Chap")));
        // The eighteenth and twentieth: a cafe at night.
        Assert.Equal(FacilityType.CAFE, Stay(18, 8, "chestnutU01_Chap"));
        Assert.Equal(new[] { nameof(FacilityType.CAFE), nameof(FacilityType.CAFE) }, new[] { "chestnutR02_Chap", "chestnutU01_Chap" }.Select(g => _play.RoutesAtNight.GetValueOrDefault(g)));
    }
}
