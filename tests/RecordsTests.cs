// L1: the BasicData registry, DataHandler save/load through PlayerPrefs and MiniJSON, CSVHandler typed records.
using System.Collections.Generic;
using Bingo.Talrorex;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the BasicData registry, of saving and loading under a record's name, and of typed
/// records read by CSVHandler from the TestIDLite files.
/// </summary>
public class RecordsTests : EngineTest
{
    [Fact]
    public void RegistryReturnsOneRecordPerNameAndSuffixesNewOnes()
    {
        var hero = BasicData.Get<TestIDLite>("hero");
        Assert.Same(hero, BasicData.Get<TestIDLite>("hero"));
        // With the second argument true a new record is made on each call, its name suffixed with
        // a counter: hero_0, then hero_1.
        Assert.Equal("hero_0", BasicData.Get<TestIDLite>("hero", true).name);
        Assert.Equal("hero_1", BasicData.Get<TestIDLite>("hero", true).name);
    }

    [Fact]
    public void DataHandlerSavesUnderTheNameAndLoadsBack()
    {
        var rec = BasicData.Get<TestIDLite>("saved");
        rec.rID = "r9";
        rec.names = new List<string> { "a", "b" };
        rec.numbers = new List<int> { 3, 4 };
        rec.floatMap = new Dictionary<string, float> { { "x", 1.5f }, { "y", 2f } };
        rec.Save();
        Assert.True(PlayerPrefs.HasKey("saved"));

        // Fields are cleared after the save so the load has to refill them; Assert.Same shows Load
        // hands back the registry's own instance rather than a new one.
        rec.rID = null;
        rec.numbers = null;
        rec.floatMap = null;
        var loaded = DataHandler.Load<TestIDLite>("saved");
        Assert.Same(rec, loaded);
        Assert.Equal("r9", loaded.rID);
        Assert.Equal(new[] { "a", "b" }, loaded.names);
        Assert.Equal(new[] { 3, 4 }, loaded.numbers);
        Assert.Equal(2f, loaded.floatMap["y"]);
        Assert.Equal(1.5f, loaded.floatMap["x"]);

        var fresh = new TestIDLite { name = "missing" };
        // A record that was never saved must report failure from Load.
        Assert.False(fresh.Load());
    }

    [Fact]
    public void DataHandlerLoadsListsAndMapsSavedAsNull()
    {
        var rec = BasicData.Get<TestIDLite>("empty");
        rec.Save();
        rec.names = new List<string> { "a" };
        rec.floatMap = new Dictionary<string, float> { { "x", 1f } };
        // A load replaces current values with saved ones, so lists and maps saved as null come
        // back null even after being set in between.
        Assert.True(rec.Load());
        Assert.Null(rec.names);
        Assert.Null(rec.floatMap);
    }

    [Fact]
    public void CsvHandlerReadsTypedRecords()
    {
        var list = CSVHandler.GetInfoList<TestIDLite>("TestIDLite");
        Assert.Equal(2, list.Count);
        Assert.Equal("alpha", list[0].name);
        Assert.Equal(new[] { "a", "b", "c" }, list[0].names);
        Assert.Equal(new[] { 1, 2, 3 }, list[0].numbers);
        Assert.Equal(1.5f, list[0].floatMap["x"]);
        Assert.Equal(-0.25f, list[1].floatMap["z"]);

        var beta = CSVHandler.GetInfo<TestIDLite>("TestIDLite", "beta");
        // GetInfo returns the same instance the list holds; an unknown name or file gives null.
        Assert.Same(list[1], beta);
        Assert.Equal(new[] { 40, 50 }, beta.numbers);
        Assert.Null(CSVHandler.GetInfo<TestIDLite>("TestIDLite", "gamma"));
        Assert.Null(CSVHandler.GetInfoList<TestIDLite>("NoSuchFile"));
    }

    [Fact]
    public void CsvHandlerReadsWindowsLineEndingsAndAFinalNewline()
    {
        // This file uses CRLF line endings and ends with a newline; the list must still hold
        // exactly the two named rows.
        var list = CSVHandler.GetInfoList<TestIDLite>("TestIDLiteCrlf");
        Assert.Equal(new[] { "delta", "epsilon" }, list.ConvertAll(r => r.name));
        Assert.Equal(new[] { "e", "f" }, list[0].names);
        Assert.Equal(2f, list[0].floatMap["w"]);
        Assert.Equal("r4", list[1].rID);
        Assert.Equal(0.5f, list[1].floatMap["v"]);
    }
}
