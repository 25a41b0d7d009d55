/*
 * Checks how "level:id,id,…" strings become a level number and a list of item ids, and how a list
 * of them stops at the first string that fails.
 */
using Xunit;

public class PlacableItemListTests
{
    [Fact]
    public void ParsesLevelAndIds_KeepingDuplicates()
    {
        var config = new LevelPlacableConfig();
        // Ids keep their order and duplicates, so one id can give two items.
        Assert.True(config.TryParse("3:1,4,4"));
        Assert.Equal(3, config.level);
        Assert.Equal(new uint[] { 1, 4, 4 }, config.placables);
    }

    /// <summary>
    /// Rejected: null, blank, no colon, no ids, a non-numeric level, an empty id and a negative id.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData(" ")]
    [InlineData("3")]
    [InlineData("3:")]
    [InlineData("x:1")]
    [InlineData("3:1,,2")]
    [InlineData("3:1,-2")]
    public void RefusesMalformedStrings(string str)
    {
        Assert.False(new LevelPlacableConfig().TryParse(str));
    }

    [Fact]
    public void StopsAtTheFirstBadString()
    {
        var list = new PlacableItemList { levelConfigStrs = new[] { "1:1", "2:x", "3:1" } };
        // Slot 0 holds the parsed "1:1", and slot 2 stays null because parsing ends at "2:x".
        Assert.False(list.TryParseLevelConfig());
        Assert.Equal(new uint[] { 1 }, list.levelConfig[0].placables);
        Assert.Null(list.levelConfig[2]);
    }

    [Fact]
    public void NullListGivesEmptyConfig()
    {
        var list = new PlacableItemList();
        // With no strings, the result is false and the config is empty.
        Assert.False(list.TryParseLevelConfig());
        Assert.Empty(list.levelConfig);
    }
}
