using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The world's data as a player meets it from the start: an essential quest that fails; the year's last week to its end.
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
