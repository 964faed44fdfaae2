using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The free mode, reached from the title's extras: a new free run plays its first week to the week's result.</summary>
public class FreeModeTests : GameTest
{
    [Fact]
    public void ANewFreeRunPlaysItsFirstWeekThroughItsResultIntoTheNextWeek()
    {
        GamePlayer.Boot();
        Object.FindObjectOfType<TitleView>().PopupExtras();
        Seconds(2);
        Object.FindObjectOfType<ExtrasView>().GoFreemode();
        Seconds(2);
        Assert.Equal(ViewType.FreeModeView, ViewLoader.Instance.CurrentViewType);
        Object.FindObjectOfType<FreeModeView>().ClickToStart();
        Seconds(15);
        Object.FindObjectOfType<CameraControl>().OnFinishStartAnimation();
        Seconds(20);
        Assert.Equal(ViewType.StageView, ViewLoader.Instance.CurrentViewType);
        Assert.True(StageView.Instance.IsFreeMode);
        Assert.Equal(1, FM_StageManager.Instance.CurWeek);

        // The player plays as in the story's first stage, but takes a happening's last choice (the gold,
        // which the week's goal counts). A battle window's opening animation ends with an animation
        // event (the host's part), and its end button closes it. The week's result popup goes on to its
        // shop and then closes into the next week (after the run's last week, into the result view).
        bool resultShown = false, battleReady = false;
        for (int second = 0; second < 600 && ViewLoader.Instance.CurrentViewType == ViewType.StageView && FM_StageManager.Instance.CurWeek == 1; second++)
        {
            var decision = Object.FindObjectOfType<HappeningDecisionPopup>();
            var notice = Object.FindObjectOfType<HappeningNoticePopup>();
            var checkout = Object.FindObjectOfType<InnCheckoutPopup>();
            var result = Object.FindObjectOfType<GameResultPopup_FM>();
            bool battle = PhaseManager.Instance.CurrentType == PhaseType.Battle && BattleWindow.Instance.IsOpen;
            if (!battle) battleReady = false;
            if (decision != null) { decision.ClickHpnItem(decision.RefHpnCase.HpnWhenCoped.Length - 1); decision.Close(); }
            else if (PhaseManager.Instance.CurrentType == PhaseType.Move && HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire)
                System.Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), card => card.RefHpnCase?.State == HpnCaseState.NORMAL && card.RefHpnCase.RemainedTurn <= 0).ClickHappeningCard();
            else if (notice != null) notice.CloseHpnNotice();
            else if (checkout != null) checkout.OK();
            else if (result != null && result.gameObject.activeInHierarchy) { resultShown = true; result.ClickToNext(); }
            else if (FunctionPopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is FunctionPopupBase popup) popup.Close();
            else if (PopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is PopupBase message) message.Ok();
            else if (battle && BattleWindow.Instance.endBattleButton.gameObject.activeInHierarchy) BattleWindow.Instance.Hide();
            else if (battle && !battleReady) { BattleWindow.Instance.SetReady(); battleReady = true; }
            else if (PhaseManager.Instance.IsRequireUserReady) Object.FindObjectOfType<StageView>().ExecutePhaseAction();
            Seconds(1);
        }
        Seconds(10);

        // A cleared week shows its result and goes on to the next; a failed one ends the run in the result view.
        Assert.Empty(UnityHost.Exceptions);
        Assert.True(ViewLoader.Instance.CurrentViewType == ViewType.FM_ResultView || resultShown && FM_StageManager.Instance.CurWeek == 2);
    }
}
