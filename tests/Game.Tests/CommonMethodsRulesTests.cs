using Xunit;

/// <summary>The shared rules of CommonMethods that the stage and the lobby use for levels, doubt and turns.</summary>
public class CommonMethodsRulesTests : GameTest
{
    [Fact]
    public void AbilityLevelIsTheNumberOfExpThresholdsReached()
    {
        // AbilExpTable starts 0, 30, 60, ...
        Assert.Equal(1, CommonMethods.GetAbilityLV(-5));
        Assert.Equal(1, CommonMethods.GetAbilityLV(29));
        Assert.Equal(2, CommonMethods.GetAbilityLV(30));
        Assert.Equal(2, CommonMethods.GetAbilityLV(59));
        Assert.Equal(DIConstants.AbilExpTable.Length, CommonMethods.GetAbilityLV(1_000_000));
        // (level, exp inside the level, span of the level)
        Assert.Equal((2, 15, 30), CommonMethods.GetAbilityInfos(45));
    }

    [Fact]
    public void DoubtStateLimitsAreInclusivePercentages()
    {
        Assert.Equal(DoubtState.SAFE, CommonMethods.GetDoubtState(50, 100));
        Assert.Equal(DoubtState.ALERT, CommonMethods.GetDoubtState(51, 100));
        Assert.Equal(DoubtState.ALERT, CommonMethods.GetDoubtState(80, 100));
        Assert.Equal(DoubtState.DANGER, CommonMethods.GetDoubtState(81, 100));
        // 45 of 60 is 75 %.
        Assert.Equal(DoubtState.ALERT, CommonMethods.GetDoubtState(45, 60));
    }

    [Fact]
    public void TurnInfoInTurnsIsReadAsIsAndAnUnknownTagGivesZero()
    {
        Assert.Equal(5, CommonMethods.ConvertStrTurnInfoToInt("5T"));
        Assert.Equal(0, CommonMethods.ConvertStrTurnInfoToInt("5X"));
        Assert.Equal(0, CommonMethods.ConvertStrTurnInfoToInt(null));
    }
}
