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

/// <summary>The count events that the skill, battle and weather play reaches (SkillBattleWeatherTests.cs).</summary>
[Collection(nameof(SkillBattleWeatherPlay))]
public class CountEventPlayTests : GameTest
{
    readonly SkillBattleWeatherPlay _play;

    public CountEventPlayTests(SkillBattleWeatherPlay play) { _play = play; }

    [Fact]
    public void BlackMarketRumorAndSimpleEventsReachTheirCountsAndDrawTheirHappenings()
    {
        Assert.Empty(_play.Exceptions);
        // The black market's draw card is refused while fewer deaths than its least are counted; then it draws its
        // happening at once, and buying pays 10 to 15 gold for each death counted.
        Assert.Contains("BlackMarketRefused", _play.Seen);
        Assert.Contains("BlackMarketDrawn", _play.Seen);
        int deaths = _play.Values["BlackMarketDeaths"];
        Assert.True(deaths >= 3);
        Assert.InRange(_play.Values["BlackMarketGold"], 10 * deaths, 15 * deaths);
        // The third battle won draws the rumor of each camp that won, by its count of wins.
        var (mou, sea) = (_play.Values["RumorMou"], _play.Values["RumorSea"]);
        Assert.Equal(3, mou + sea);
        Assert.Equal(mou > 0, _play.Seen.Contains($"Rumor:hpn_rumorM_0{mou}S"));
        Assert.Equal(sea > 0, _play.Seen.Contains($"Rumor:hpn_rumorS_0{sea}S"));
        // The tenth visitor draws a simple event of the stage's pool.
        Assert.Contains(_play.Seen, x => x.StartsWith("SimpleEvent:SE_"));
    }
}
