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

        // The player plays as in the story, but takes a happening's last choice (the gold, which the week's
        // goal counts). The week's result popup goes on to its shop and then closes into the next week.
        GamePlayer.PlayStage(() => ViewLoader.Instance.CurrentViewType == ViewType.StageView && FM_StageManager.Instance.CurWeek == 1, lastChoice: true);

        // A cleared week goes on to the next; a failed one ends the run in the result view.
        Assert.Empty(UnityHost.Exceptions);
        Assert.True(ViewLoader.Instance.CurrentViewType == ViewType.FM_ResultView || FM_StageManager.Instance.CurWeek == 2);
    }
}
