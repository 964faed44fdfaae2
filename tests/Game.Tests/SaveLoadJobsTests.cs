using UnityEngine;
using Xunit;

/// <summary>
/// The title's continue and load jobs, played as the player does: a game is saved (the lobby's save view, or the stage's
/// own save on the way back to the title), the game goes back to the title through its menus, and the title loads it.
/// </summary>
public class SaveLoadJobsTests : GameTest
{
    static ViewType CurrentView => ViewLoader.Instance.CurrentViewType;

    static RecordDataManager Record => RecordDataManager.Instance;

    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    static void OpenTitleMenu()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
    }

    // Boots as the example does and starts a new game (normal difficulty) into the lobby's preparations.
    static void NewGameIntoTheLobby()
    {
        BootScene.Make();
        var logo = UnityHost.AddSceneObject<LogoScene>("LogoScene");
        UnityHost.RunFrames(120);
        logo.OnFinish();
        Seconds(4);
        OpenTitleMenu();
        Live<TitleView>().StartNewGame();
        Seconds(3);
        Live<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
        Live<InnLobbyView>().ClickToPreparations();
        Seconds(2);
        Assert.Equal(ViewType.InnLobbyView, CurrentView);
    }

    [Fact]
    public void ContinueLoadsTheStageSavedOnTheWayBackToTheTitle()
    {
        NewGameIntoTheLobby();
        GamePlayer.EnterStage();
        int savedWeek = Record.CurStageNum;
        int savedDay = StageManager.Instance.DayCount;
        int savedGold = Record.RecordData.gold;

        // The stage menu's system tab goes back to the title, saving the stage first.
        Live<HappeningNoticePopup>()?.CloseHpnNotice();
        Seconds(2);
        StageView.Instance.OpenMenuPopup(StageMenuTab.SYSTEM);
        Seconds(1);
        Live<StageMenuSystemTab>().ClickReturnToTitle();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(5);
        Assert.Equal(ViewType.TitleView, CurrentView);
        Assert.True(CommonMethods.HasContinuableStage);
        Record.RecordData.gold = savedGold + 100; // what is in memory is not what the continue loads

        OpenTitleMenu();
        Live<TitleView>().PopupContinue();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(15);
        Live<CameraControl>().OnFinishStartAnimation();
        Seconds(10);

        Assert.Equal(ViewType.StageView, CurrentView);
        Assert.Equal(savedWeek, Record.CurStageNum);
        Assert.Equal(savedDay, StageManager.Instance.DayCount);
        Assert.Equal(savedGold, Record.RecordData.gold);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void LoadPicksTheSlotSavedInTheLobbyAndOpensItsLobby()
    {
        NewGameIntoTheLobby();
        var lobby = Live<InnLobbyView>();
        lobby.ShowSystemMenu();
        Seconds(1);
        Live<UISystemMenu>().ShowSavePopup();
        Seconds(3);
        Assert.Equal(ViewType.SaveLoadView, CurrentView);
        Live<UISaveSlot>().ClickBtn(); // the first row: a new slot (01)
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(1);
        Live<OkCancelPopup>().Cancel(); // "saved" has only its close button
        Seconds(3);
        Assert.Equal(ViewType.InnLobbyView, CurrentView);
        int savedWeek = Record.CurStageNum;
        int savedGold = Record.RecordData.gold;
        Record.RecordData.gold = savedGold + 100;

        // The lobby's system menu goes back to the title, saving nothing.
        lobby.ShowSystemMenu();
        Seconds(1);
        Live<UISystemMenu>().BacktoTitleView();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(5);
        Assert.Equal(ViewType.TitleView, CurrentView);
        Assert.False(CommonMethods.HasContinuableStage);

        OpenTitleMenu();
        Live<TitleView>().PopupSaveLoad();
        Seconds(3);
        Assert.Equal(ViewType.SaveLoadView, CurrentView);
        Object.FindObjectsOfType<UISaveSlot>()[1].ClickBtn(); // slot 01, after the lobby's autosave row (00)
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(10);

        Assert.Equal(ViewType.InnLobbyView, CurrentView);
        Assert.Equal(savedWeek, Record.CurStageNum);
        Assert.Equal(savedGold, Record.RecordData.gold);
        Assert.Empty(UnityHost.Exceptions);
    }
}
