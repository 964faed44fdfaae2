using UnityEngine;
using Xunit;

/// <summary>The month of story mode: the four weeks of theme 1, the monthly result and on into theme 2.</summary>
public class MonthTests : GameTest
{
    [Fact]
    public void TheFirstThemesFourWeeksEndInTheMonthlyResultAndTheSecondThemeStarts()
    {
        GamePlayer.NewGame();
        for (int week = 1; week <= 4; week++)
        {
            Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
            Assert.Equal(week, RecordDataManager.Instance.CurStageNum);
            GamePlayer.EnterStage();
            GamePlayer.PlayStage();
        }

        // The month's goals are judged and the theme's rank set.
        Assert.Equal(ViewType.MonthlyResultView, ViewLoader.Instance.CurrentViewType);
        Assert.NotEqual(ThemeRank.NONE, RecordDataManager.Instance.RecordData.themeProgressInfos[0].themeRank);
        Seconds(10);
        MonthlyResultView.Instance.ClickButtonClose();
        Seconds(1);
        Assert.Equal(ViewType.Theme02PrologueView, ViewLoader.Instance.CurrentViewType);
        Seconds(10);

        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(2, RecordDataManager.Instance.CurThemeNum);
        Assert.Equal(5, RecordDataManager.Instance.CurStageNum);
        Assert.Empty(UnityHost.Exceptions);
    }
}
