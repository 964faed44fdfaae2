using UnityEngine;
using Xunit;

/// <summary>
/// An essential quest that fails, played from the start.
/// </summary>
public class EssentialQuestTests : GameTest
{
    [Fact]
    public void AnEssentialQuestThatFailsEndsTheGame()
    {
        // The thirtieth week's essential goal asks for more guests than the inn's first rooms take in a week.
        GamePlayer.NewGame(30);
        GamePlayer.EnterStage();
        GamePlayer.PlayStage(() => !(GameOverPopup.Instance.IsOpened || ViewLoader.Instance.CurrentViewType != ViewType.StageView));

        Assert.True(GameOverPopup.Instance.IsOpened);
        Assert.True(QuestManager.Instance.AllQuestItems.Find(x => x.UName == "QUEST_ESSENTIAL").IsFailed);
        Assert.Empty(UnityHost.Exceptions);
    }
}
