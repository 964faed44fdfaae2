using Xunit;

/// <summary>The rule tables: a look-up gives the row its key names, or null for a key no row has.</summary>
public class TableDataTests : GameTest
{
    static TableDataManager Tables => TableDataManager.Instance;

    [Fact]
    public void LookUpsReturnTheRowTheirKeyNamesAndNullForAnUnknownKey()
    {
        Assert.Equal("QUEST_001", Tables.FindQuestData(300001).uName);
        Assert.Equal(300001, Tables.FindQuestData("QUEST_001").uid);
        Assert.Null(Tables.FindQuestData(1));
        Assert.Null(Tables.FindQuestData("NO_SUCH_QUEST"));

        // By stage number when asked, else by uid: the same number names different rows.
        WeekInitData secondStage = Tables.FindWeekInitData(2, byStageNumber: true);
        Assert.Equal(2, secondStage.stageNumber);
        Assert.Same(secondStage, Tables.FindWeekInitData(secondStage.uid));
        Assert.Same(secondStage, Tables.FindWeekInitData(secondStage.uName));
        Assert.Null(Tables.FindWeekInitData(2));

        Assert.Equal("THEME_01_TITLE", Tables.GetStrKey_Chapter(1));
        Assert.Equal("", Tables.GetStrKey_Chapter(99));
    }

    [Fact]
    public void PreviousStepOfAWeeklyRewardIsTheSameRewardOneStepLower()
    {
        // ROOM rewards: target 0 (mountain) steps 320002, 320003; target 12 (seaside) steps 320004, 320005.
        Assert.Equal(320002, Tables.FindFmWrDataForPrevStep(Tables.FindFmWrData(320003), true).uid);
        Assert.Equal(320004, Tables.FindFmWrDataForPrevStep(Tables.FindFmWrData(320005), true).uid);
        Assert.Null(Tables.FindFmWrDataForPrevStep(Tables.FindFmWrData(320002), true));
        Assert.Null(Tables.FindFmWrDataForPrevStep(null, false));
        Assert.Equal(WrCompoType.ERROR, Tables.GetWrCompoType(1));
    }
}
