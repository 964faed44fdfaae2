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
    public void TheFirstStagePlaysThroughItsTurnsAndDaysIntoTheNextWeeksLobby()
    {
        IntoTheFirstStage();

        // The player answers what each turn asks: a happening that must be answered now, the turn's
        // notices, the day's checkout, the stage's result and any other popup, and executes each phase
        // that waits.
        for (int second = 0; second < 600 && ViewLoader.Instance.CurrentViewType == ViewType.StageView; second++)
        {
            var decision = Object.FindObjectOfType<HappeningDecisionPopup>();
            var notice = Object.FindObjectOfType<HappeningNoticePopup>();
            var checkout = Object.FindObjectOfType<InnCheckoutPopup>();
            var result = Object.FindObjectOfType<GameResultPopup>();
            if (decision != null) { decision.ClickHpnItem(0); decision.Close(); }
            else if (PhaseManager.Instance.CurrentType == PhaseType.Move && HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire)
                System.Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), card => card.RefHpnCase?.State == HpnCaseState.NORMAL && card.RefHpnCase.RemainedTurn <= 0).ClickHappeningCard();
            else if (notice != null) notice.CloseHpnNotice();
            else if (checkout != null) checkout.OK();
            else if (result != null) result.ClickToNext();
            else if (FunctionPopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is FunctionPopupBase popup) popup.Close();
            else if (PopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is PopupBase message) message.Ok();
            else if (PhaseManager.Instance.IsRequireUserReady) Object.FindObjectOfType<StageView>().ExecutePhaseAction();
            Seconds(1);
        }
        Seconds(10);

        Assert.Empty(UnityHost.Exceptions);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(2, RecordDataManager.Instance.CurStageNum);
    }
}
