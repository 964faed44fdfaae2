using UnityEngine;
using Xunit;

/// <summary>
/// The local (volunteer) event: its count holds the stage it last occurred at, and a story theme (four
/// stages) allows it once.
/// </summary>
public class CountEventTests : GameTest
{
    [Fact]
    public void TheLocalEventIsRefusedForTheRestOfTheThemeItOccurredIn()
    {
        RecordDataManager.Instance.InitNewGame();
        UnityHost.AddSceneObject<StageView>();
        string shown = null;
        var local = new LocalEventController { onCountChanged = text => shown = text };

        // Last occurred at stage 4: still theme 1 (stages 1 to 4).
        local.Init(4, (int)DifficultyType.EASY);
        Assert.False(local.CanOccurLocalEvent);
        Assert.Equal(Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED", true), shown);
        Assert.False(local.TryToOccurLocalEventRegular());
        Assert.Equal(4, local.CurUseWeekCount);

        // Last occurred at stage 5 (theme 2) or never: theme 1 may have it.
        local.Init(5, (int)DifficultyType.EASY);
        Assert.True(local.CanOccurLocalEvent);
        Assert.Equal("", shown);
        local.Init(0, (int)DifficultyType.EASY);
        Assert.True(local.CanOccurLocalEvent);
    }
}
