using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The program's start, as the host plays it: the boot scene, the title menu, a new game into its first stage.</summary>
public class StartTests : GameTest
{
    static void Boot()
    {
        BootScene.Make();
        var logo = UnityHost.AddSceneObject<LogoScene>("LogoScene");
        Seconds(2);
        logo.OnFinish();
        Seconds(4);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
    }

    [Fact]
    public void TheBootReachesTheTitleMenuWithTheTablesLoaded()
    {
        Boot();

        Assert.Equal(ViewType.TitleView, ViewLoader.Instance.CurrentViewType);
        Assert.True(Object.FindObjectOfType<TitleView>().titleMenuSet.activeSelf);
        Assert.NotEmpty(TableDataManager.Instance.CharacterDatas);
        Assert.Empty(UnityHost.Exceptions);
    }

    static void IntoTheFirstStage()
    {
        Boot();
        Object.FindObjectOfType<TitleView>().StartNewGame();
        Seconds(3);
        Object.FindObjectOfType<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);

        Object.FindObjectOfType<InnLobbyView>().ClickToPreparations();
        Seconds(2);
        Object.FindObjectOfType<IntermissionStagePreparing>().EnterGame();
        Seconds(15);
        Object.FindObjectOfType<CameraControl>().OnFinishStartAnimation();
        Seconds(20);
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
    public void TheFirstTurnPlaysThroughItsPhasesIntoTheNextTurn()
    {
        IntoTheFirstStage();

        // The player reads the turn's notices and executes each phase that waits for them.
        for (int second = 0; second < 120 && StageManager.Instance.TurnCount < 2; second++)
        {
            var notice = Object.FindObjectOfType<HappeningNoticePopup>();
            if (notice != null) notice.CloseHpnNotice();
            else Object.FindObjectOfType<UIExecuteButton>().gameObject.SendMessage("OnClick");
            Seconds(1);
        }

        Assert.Empty(UnityHost.Exceptions);
        Assert.Equal(2, StageManager.Instance.TurnCount);
    }
}
