/*
 * Loads three JSON-backed tables and checks their static lookups: the rank table by level with its
 * score, the unlock table by car id with an index lookup, and the car roster. Each test calls
 * LoadJson before reading its table's items.
 */
using UnityEngine;
using Xunit;

public class TablesTests : EngineTest
{
    [Fact]
    public void RankTableParsesWithLookupsAndScores()
    {
        CarLevelItem.LoadJson();
        CarLevelItem silver = CarLevelItem.GetCarLevel(6);
        Assert.Equal("Silver 5", silver.grade);
        Assert.Equal(1, silver.upgrade);
        Assert.Equal(0.2f, silver.aiprobability);
        Assert.Equal("127,172,204", silver.font);
        Assert.Equal(105, silver.LevelScore());
        Assert.Equal(35, CarLevelItem.items.Length);
        // Level 36 lies past the 35 entries, so the lookup gives null.
        Assert.Null(CarLevelItem.GetCarLevel(36));
    }

    [Fact]
    public void UnlockTableReadsNullConditionAsZeroAndReportsNotFound()
    {
        CarUnlockItem.LoadJson();
        Assert.Equal(0, CarUnlockItem.GetCarUnlockItem(2).condition);
        Assert.Equal(3, CarUnlockItem.GetCarUnlockItem(2).unlocktype);
        Assert.Equal(5000, CarUnlockItem.GetCarUnlockItem(4).condition);
        Assert.Equal(3, CarUnlockItem.GetCarUnlockItemIndex(4));
        // An unknown id gives int.MaxValue as its index, and null from the item lookup.
        Assert.Equal(int.MaxValue, CarUnlockItem.GetCarUnlockItemIndex(99));
        Assert.Null(CarUnlockItem.GetCarUnlockItem(99));
    }

    [Fact]
    public void RosterParsesNamesAndCountriesOnly()
    {
        CarInfoItem.LoadJson();
        Assert.True(CarInfoItem.items.Length > 12);
        CarInfoItem first = CarInfoItem.items[0];
        Assert.Equal("Juliet", first.Name);
        Assert.Equal(1, first.Country);
        Assert.Equal(0, first.killed);
        Assert.False(first.isPlayer);
    }
}
