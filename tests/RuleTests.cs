// Rules of the game that need no running scene.
using System;
using System.Collections.Generic;
using System.IO;
using PriroNex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs one test at a time, since the tests change the process-wide PLAYERPREFS_PATH variable and
/// the current culture.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Gives rows Ids 1, 2, 3 in argument order, then calls OnAfterDeserialize, as Unity would
    /// after loading, before any lookup.
    /// </summary>
    static LevelSerialize Levels(params int[] scopes)
    {
        var table = ScriptableObject.CreateInstance<LevelSerialize>();
        for (int i = 0; i < scopes.Length; i++) table.mLevels.Add(new Level { Id = i + 1, Scope = scopes[i] });
        table.OnAfterDeserialize();
        return table;
    }

    [Fact]
    public void GetLevelFindsTheFirstRowWhoseScopeExceedsExp()
    {
        // With scopes 0, 100, 300, exp 50 first falls below scope 100 and gives level 2, and 150
        // gives 3. At 300 or 5000 no scope is exceeded, so the result stays at the last level, 3.
        var table = Levels(0, 100, 300);
        Assert.Equal(2, table.GetLevel(50));
        Assert.Equal(3, table.GetLevel(150));
        Assert.Equal(3, table.GetLevel(300));
        Assert.Equal(3, table.GetLevel(5000));
        Assert.Equal(1, Levels(0).GetLevel(1000));
    }

    [Fact]
    public void AddGarbageDataAddsEachKindAndTheSaveReadsBack()
    {
        // A fresh temp file keeps this test's saves apart from the others.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        var data = new GarbageData();
        data.GarbageList = new[] { 3, 3, 3, 3 };
        data.MMoney = 120;
        var add = new GarbageDataBase();
        add.GarbageList = new[] { 1, 0, 2, 0 };
        // The counts are added per index: 3+1, 3+0, 3+2, 3+0.
        data.AddGarbageData(add);
        Assert.Equal(new[] { 4, 3, 5, 3 }, data.GarbageList);

        // The read-back comes with no explicit save, so AddGarbageData itself stores the data,
        // money included.
        var loaded = PlayerPrefsManager.GetGarbageData();
        Assert.Equal(new[] { 4, 3, 5, 3 }, loaded.GarbageList);
        Assert.Equal(120, loaded.MMoney);
    }

    [Fact]
    public void RoadsAreFoundByPositionAfterALoadAndOnceAdded()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        // The position dictionary is filled from the RoadDatas list on load, and roadType 1 reads
        // as Horizontal.
        var loaded = JsonUtility.FromJson<GarbageData>("{\"RoadDatas\":[{\"pos\":{\"x\":1.0,\"y\":0.0,\"z\":2.0},\"roadType\":1}]}");
        Assert.Equal(RoadType.Horizontal, loaded.RoadDataDic[new Vector3(1, 0, 2)].roadType);
        loaded.AddRoads(new List<RoadData> { new RoadData { pos = new Vector3(2, 0, 2) } });
        Assert.True(loaded.RoadDataDic.ContainsKey(new Vector3(2, 0, 2)));
    }

    [Fact]
    public void TablePositionsReadTheirDecimalPointInAnyLocale()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // German writes a comma as its decimal point, so reading "2.5" shows that Str2V3 ignores
        // the current culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(new Vector3(1, 0, 2.5f), Util.Str2V3("1;0;2.5")); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void CheckBFinishComparesTheProductTimeWithTheClock()
    {
        var products = ScriptableObject.CreateInstance<ProductDataSerialize>();
        products.mProductDatas.Add(new ProductData { Id = 7, TimeRequired = 60 });
        products.OnAfterDeserialize();
        // CheckBFinish looks up TimeRequired by ProduceID through this singleton table.
        ExcelDataManager.Instance.mProductDataSerialize = products;

        // For a 60-second product, a start 45 s ago is unfinished and one 70 s ago is finished. A
        // CreateTime that can't be parsed counts as unfinished.
        var running = new GenerateProduceData { ProduceID = 7, CreateTime = DateTime.Now.AddSeconds(-45).ToString() };
        Assert.False(running.CheckBFinish());
        var done = new GenerateProduceData { ProduceID = 7, CreateTime = DateTime.Now.AddSeconds(-70).ToString() };
        Assert.True(done.CheckBFinish());
        var unreadable = new GenerateProduceData { ProduceID = 7, CreateTime = "not a time" };
        Assert.False(unreadable.CheckBFinish());
    }
}
