using Xunit;

/// <summary>A happening choice under way counts its turns down at each wrap-up and then gives its result.</summary>
public class HappeningTests : GameTest
{
    [Fact]
    public void AChoiceInProgressComesToItsResultOneWrapUpAfterItsLastTurn()
    {
        var item = new HappeningItem();
        item.Init(null, new SaveInfo_HpnItem
        {
            uName = "HPNI_001", hpnItemState = (int)HpnItemState.IN_PROGRESS, duration = 2, remainedTurn = 2,
        });

        item.WrapUp();
        Assert.False(item.IsBeResultOnThisTurn);
        item.WrapUp();
        Assert.True(item.IsBeResultOnThisTurn);
        Assert.Equal(HpnItemState.IN_PROGRESS, item.State);
        item.WrapUp();
        Assert.Equal(HpnItemState.RESULT, item.State);
        item.WrapUp();
        Assert.Equal(HpnItemState.RESULT, item.State);

        // An unknown saved name leaves the item uninitialised.
        var unknown = new HappeningItem();
        unknown.Init(null, new SaveInfo_HpnItem { uName = "NO_SUCH_ITEM", hpnItemState = (int)HpnItemState.IN_PROGRESS });
        Assert.Null(unknown.UName);
        Assert.Equal(HpnItemState.NOT_DRAW, unknown.State);
    }
}
