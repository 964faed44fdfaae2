/*
 * Checks that ContainsKey on a missing pair leaves the table empty, and that indexing by a first
 * key gives an inner dictionary that can be written and read back.
 */
using Xunit;

public class MultiKeyDictionaryTests
{
    [Fact]
    public void ReadingAMissingFirstKeyAddsAnInnerDictionaryButContainsKeyDoesNot()
    {
        var table = new MultiKeyDictionary<int, string, int>();
        Assert.False(table.ContainsKey(1, "a"));
        Assert.Empty(table);
        table[1]["a"] = 5;
        Assert.True(table.ContainsKey(1, "a"));
        Assert.Equal(5, table[1]["a"]);
    }
}
