using Xunit;

/// <summary>
/// The story save through the game's own calls: CommonMethods.SaveGame writes the slot info and the
/// RecordDataManager (with its RecordData, ThemeInfo and MonthlyGoals through their ES3UserType_ classes),
/// LoadGame reads them back into the live manager; the total collection (ColDictInfos) is saved beside it.
/// </summary>
public class SaveLoadTests : GameTest
{
    static RecordDataManager Record => RecordDataManager.Instance;

    [Fact]
    public void ASavedGameLoadsBackWithItsRecordAndMonthlyGoals()
    {
        BootScene.Make();
        TotalCollection collection = Managers.Instance.CurTotalCollection;
        collection.InitDicts(); // as the title does
        Record.InitNewGame(1, DifficultyType.HARD);
        Record.RecordData.gold = 321;
        Record.RecordData.token_SEA = 4;
        Record.TurnOnInnEventFlag("EVENT_001", true);
        Assert.True(Record.TurnOnColMementoFlag(711001));
        Record.CurThemeInfo.CurMonGoals[0].InitByQuickLoad(new SaveInfo_MonthlyGoal
        {
            uid = 600001, mgState = (byte)MgState.IN_PROGRESS, mgCondState = (byte)MgCondState.NOT_YET, mgCond_curValue = "7",
        });
        Assert.True(CommonMethods.IsReadyToPlayNewGame);

        CommonMethods.SaveGame(1);
        Assert.False(CommonMethods.IsReadyToPlayNewGame);

        Record.InitNewGame();
        Assert.Equal(0, Record.RecordData.gold);
        CommonMethods.LoadGame(1);

        Assert.Equal(321, Record.RecordData.gold);
        Assert.Equal(4, Record.RecordData.token_SEA);
        Assert.Equal(DifficultyType.HARD, Record.GetCurDifficulty);
        Assert.True(Record.IsOccuredEvent("EVENT_001"));
        Assert.True(Record.HasUnlockedMemento(711001));
        Assert.False(Record.IsNewInitForLobby);
        MonthlyGoal goal = Record.CurThemeInfo.CurMonGoals.Find(x => x.UID == 600001);
        Assert.Equal(MgCondState.NOT_YET, goal.MgCondState);
        Assert.Equal("7", goal.CurValueForCheck_Sum);
        // The condition is rebuilt from the saved count, against the loaded difficulty's criterion.
        Assert.Equal($"7/{TableDataManager.Instance.FindMonthlyGoalData(600001).checkParamHard}", goal.CheckAction.RefStrForProgressInfo);

        // The total collection, saved beside the slot, loads back into the live one.
        collection.InitDicts();
        Assert.False(collection.MementoFlags[711001].isTaken);
        Assert.True(CommonMethods.LoadCurTotalCollection());
        Assert.True(collection.MementoFlags[711001].isTaken);
    }

    [Fact]
    public void ASaveFromBeforeTheGalleryUpdateGetsThePicturesOfTheEventsItPlayedWhenLoaded()
    {
        BootScene.Make();
        TotalCollection collection = Managers.Instance.CurTotalCollection;
        collection.InitDicts();
        Record.InitNewGame(37);
        Record.TurnOnInnEventFlag("w09_stage_05", true);
        Record.TurnOnInnEventFlag("w36_stage_03", true);
        Record.RecordData.curVerInfo = VerInfoMigration.AUG26DEV;
        CommonMethods.SaveGame(1);

        Record.InitNewGame();
        CommonMethods.LoadGame(1);
        foreach (int uid in new[] { 799022, 799025 })
        {
            Assert.True(Record.HasUnlockedGallery(uid));
            Assert.True(collection.ColGalleryFlags[uid].isWatched);
        }
    }

    [Fact]
    public void LoadingWithoutASaveOrFromAnEmptySlotKeepsTheCurrentRecord()
    {
        BootScene.Make();
        Record.InitNewGame();
        Record.RecordData.gold = 55;
        CommonMethods.LoadGame(1);
        Assert.Equal(55, Record.RecordData.gold);

        CommonMethods.SaveGame(1);
        Record.RecordData.gold = 66;
        CommonMethods.LoadGame(2);
        Assert.Equal(66, Record.RecordData.gold);
        Assert.True(CommonMethods.CheckCanLoadDataFor(1));
    }
}
