using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The program's start, as the host plays it: the boot scene, the title menu, a new game into its first stage.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void TheBootReachesTheTitleMenuWithTheTablesLoaded()
    {
        GamePlayer.Boot();

        Assert.Equal(ViewType.TitleView, ViewLoader.Instance.CurrentViewType);
        Assert.True(Object.FindObjectOfType<TitleView>().titleMenuSet.activeSelf);
        Assert.NotEmpty(TableDataManager.Instance.CharacterDatas);
        Assert.Empty(UnityHost.Exceptions);
    }

    static void IntoTheFirstStage()
    {
        GamePlayer.NewGame();
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        GamePlayer.EnterStage();
    }

    [Fact]
    public void ANewGameGoesThroughThePrologueAndTheLobbyIntoItsFirstStage()
    {
        IntoTheFirstStage();

        Assert.Equal(ViewType.StageView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(1, RecordDataManager.Instance.CurStageNum);
        Assert.NotNull(PhaseManager.Instance.CurrentPhase);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void TheFirstStagePlaysThroughItsTurnsAndDaysIntoTheNextWeeksLobby()
    {
        IntoTheFirstStage();

        GamePlayer.PlayStage();

        Assert.Empty(UnityHost.Exceptions);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(2, RecordDataManager.Instance.CurStageNum);
    }
}
