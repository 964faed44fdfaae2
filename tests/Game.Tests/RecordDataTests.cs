/*
 * Drives RecordDataManager from a fresh InitNewGame in each test and checks the boolean each call
 * returns: true when the call changed a flag, false when it changed nothing.
 */
using Xunit;

/// <summary>RecordDataManager's bookkeeping of story events and collection unlocks.</summary>
public class RecordDataTests : GameTest
{
    static RecordDataManager Record => RecordDataManager.Instance;

    [Fact]
    public void AnInnEventIsRecordedOnceUntilTheLobbyResetsIt()
    {
        Record.InitNewGame();
        Assert.False(Record.IsOccuredEvent("EVENT_001"));
        // Only the first call reports true; the second returns false whatever its second argument
        // is, and the flag stays set to true.
        Assert.True(Record.TurnOnInnEventFlag("EVENT_001", true));
        Assert.False(Record.TurnOnInnEventFlag("EVENT_001", false));
        Assert.True(Record.RecordData.innEventFlags["EVENT_001"]);

        // Clearing reports true only while the flag is set, so a second reset in a row gives
        // false.
        Assert.True(Record.ResetEventFlagOnLobby("EVENT_001"));
        Assert.False(Record.IsOccuredEvent("EVENT_001"));
        Assert.False(Record.ResetEventFlagOnLobby("EVENT_001"));
    }

    [Fact]
    public void OnlyAGalleryEntryOfTheTableUnlocksAndOnlyOnce()
    {
        Record.InitNewGame();
        // Id 1 is not an entry of the gallery table, so it is refused and stays locked; 799001 is
        // an entry, so it unlocks once and later calls report false.
        Assert.False(Record.TurnOnColGalleryFlag(1));
        Assert.False(Record.HasUnlockedGallery(1));

        Assert.True(Record.TurnOnColGalleryFlag(799001));
        Assert.False(Record.TurnOnColGalleryFlag(799001));
        Assert.True(Record.HasUnlockedGallery(799001));
    }
}
