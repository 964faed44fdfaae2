using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The world's data as a player meets it from the start: the first month's quests, happenings and visitors, the camp
/// tokens it earns and what they buy in the next lobby; an essential quest that fails; the year's last week to its end.
/// </summary>
public class WorldDataJobsTests : GameTest
{
    // What the game computed in the stages the player played.
    class Seen
    {
        public readonly HashSet<(string quest, QuestDoneType done)> PaidQuests = new();
        public readonly HashSet<(string item, bool resultB)> HappeningResults = new();
        public readonly List<int> Visitors = new();
    }

    // A week from its lobby, played as GamePlayer plays it, seen each second.
    static void PlayWeek(Seen seen)
    {
        int visitors = 0;
        GamePlayer.EnterStage();
        GamePlayer.PlayStage(() =>
        {
            var inn = Object.FindObjectOfType<InnManagerOnStage>();
            if (inn?.CampStat_Mou == null) return ViewLoader.Instance.CurrentViewType == ViewType.StageView;
            visitors = Mathf.Max(visitors, inn.CampStat_Mou.TotalVisit + inn.CampStat_Sea.TotalVisit);
            // A quest is DONE once its rewards are paid; a choice is DONE once its result's effects are applied.
            foreach (var quest in QuestManager.Instance.AllQuestItems)
                if (quest.State == QuestState.DONE) seen.PaidQuests.Add((quest.UName, quest.QDoneType));
            foreach (var hpnCase in HappeningCaseManager.Instance.AllHpnCasesOnTimeTable)
                foreach (var item in hpnCase.HpnWhenCoped ?? new HappeningItem[0])
                    if (item.State == HpnItemState.DONE && item.HpnEffects != null) seen.HappeningResults.Add((item.UName, item.IsResultB));
            return ViewLoader.Instance.CurrentViewType == ViewType.StageView;
        });
        seen.Visitors.Add(visitors);
    }

    static bool Achieved(string name) => SteamUserStats.GetAchievement(name, out bool achieved) && achieved;

    // A new game started at the given week, as the title's test week starts it.
    static void NewGameAt(int week)
    {
        GamePlayer.Boot();
        Object.FindObjectOfType<TitleView>().startingWeekNoForTest = week;
        Object.FindObjectOfType<TitleView>().StartNewGame();
        Seconds(3);
        Object.FindObjectOfType<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
    }

    [Fact]
    public void TheFirstMonthPaysQuestsAndHappeningsBringsVisitorsAndEarnsTokensThatTheNextLobbySpends()
    {
        GamePlayer.NewGame();
        var seen = new Seen();
        for (int week = 1; week <= 4; week++) PlayWeek(seen);

        // Quests: the week's goals succeed and fail, each paying its own rewards.
        Assert.Contains(("QUEST_NODOUBT", QuestDoneType.SUCCESS), seen.PaidQuests);
        Assert.Contains(("QUEST_001", QuestDoneType.FAILED), seen.PaidQuests);
        // Happenings: the same choice comes to both of its results, each with its effects.
        Assert.Contains(seen.HappeningResults, r => r.resultB && seen.HappeningResults.Contains((r.item, false)));
        // Visitors come every week.
        Assert.All(seen.Visitors, visitors => Assert.True(visitors > 0));

        // The month's result sets the chapter's achievement, and the next theme's lobby opens.
        Assert.Equal(ViewType.MonthlyResultView, ViewLoader.Instance.CurrentViewType);
        Seconds(10);
        MonthlyResultView.Instance.ClickButtonClose();
        Seconds(12);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.True(Achieved("chapter_01"));

        // The tokens the month earned buy in the lobby: rooms, facilities and know-how are on offer, an exchange and a
        // reserved happening are paid.
        var inn = LobbyManager.Instance.InnStatus;
        Assert.True(InnTileManager.Instance.HasPurchasableTileInLobby);
        Assert.True(KnowhowBonusManager.Instance.HasPurchasableKhBonusInLobby);
        var lobby = Object.FindObjectOfType<InnLobbyView>();
        int mountain = inn.CurTokenMou, seaside = inn.CurTokenSea, all = inn.CurTokenAll;
        lobby.ShowExchangeTokenMenu();
        Seconds(1);
        lobby.exchangeToken.ClickExchange();
        Assert.Equal((mountain - 5, seaside - 5, all + 1), (inn.CurTokenMou, inn.CurTokenSea, inn.CurTokenAll));
        Assert.True(Achieved("exchangeToken"));
        lobby.exchangeToken.QuitMenu();
        lobby.ShowManageImageMenu();
        Seconds(1);
        lobby.manageImage.ClickMountainDirectly();
        Assert.Equal(mountain - 6, inn.CurTokenMou);
        Assert.NotEqual(0, LobbyManager.Instance.ReserveHpnManager.CurReservedHpnUID);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void AnEssentialQuestThatFailsEndsTheGame()
    {
        // The thirtieth week's essential goal asks for more guests than the inn's first rooms take in a week.
        NewGameAt(30);
        GamePlayer.EnterStage();
        GamePlayer.PlayStage(() => !(GameOverPopup.Instance.IsOpened || ViewLoader.Instance.CurrentViewType != ViewType.StageView));

        Assert.True(GameOverPopup.Instance.IsOpened);
        Assert.True(QuestManager.Instance.AllQuestItems.Find(x => x.UName == "QUEST_ESSENTIAL").IsFailed);
        Assert.Empty(UnityHost.Exceptions);
    }
}
