using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The world's data as a player meets it from the start: an essential quest that fails.
/// </summary>
public class WorldDataJobsTests : GameTest
{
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
