// Issue 4: litter, garbage dumps, sorting, the garbage mountain, the warehouse and the ads behind them, played from the example past the tutorial.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using PriroNex;
using UnityEngine;
using Xunit;

public class Issue4Tests
{
    static readonly string[] Cans = { "SortCanKeHui", "SortCanChuYu", "SortCanYouHai", "SortCanQiTa" };

    // A save past the tutorial: the default town with this garbage and these piles, plus other keys.
    static string Save(int[] garbage, string dumps = "[]", string extra = "", int backpack = 0)
    {
        var data = new JsonObject
        {
            ["GarbageList"] = new JsonArray(garbage.Select(x => (JsonNode)x).ToArray()),
            ["Level"] = 1, ["backpackLevel"] = backpack,
            ["GarbageDumpState"] = JsonNode.Parse(dumps),
            ["BuildingPosDatas"] = JsonNode.Parse(File.ReadAllText(Path.Combine(GameHost.ResourcesRoot(), "DefaultBuildingPosDataList.json")))["list"].DeepClone(),
            ["RoadDatas"] = JsonNode.Parse(File.ReadAllText(Path.Combine(GameHost.ResourcesRoot(), "DefaultRoadDataList.json")))["list"].DeepClone(),
        };
        var save = GameHost.NewSave();
        File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31,\"GarbageData\":" + JsonSerializer.Serialize(data.ToJsonString()) + extra + "}");
        return save;
    }

    static string Play(string save, params string[] commands) =>
        GameHost.Run(save, new[] { "wait 2", "click BtnStart", "wait 3" }.Concat(commands).ToArray());

    // What the last run of a command printed.
    static int[] Ints(JsonElement e) => e.EnumerateArray().Select(x => x.GetInt32()).ToArray();

    // Drops item i of the open sorting panel on bin i % 4 (or on bin 0), then taps the error panel's button (no-op after a right drop).
    static string[] Sort(string button, bool allOnFirstBin = false) =>
        new[] { "tree GarbageSortPanel(Clone)/Items" }.Concat(Enumerable.Range(0, 12).SelectMany(i => new[]
        {
            $"drag GarbageSortPanel(Clone)/Items/Pos{i}/SortItem(Clone) GarbageSortPanel(Clone)/Cans/{Cans[allOnFirstBin ? 0 : i % 4]}",
            "click FenLeiCuoWu/" + button,
        })).ToArray();

    // The type (0-3) of each item the panel showed, from its picture (14 rows a type in the table).
    static int[] Types(string output) =>
        Regex.Matches(GameHost.Between(output, "tree GarbageSortPanel(Clone)/Items"), @"SortItem\(Clone\) <Garbage(\d+)").Select(m => (int.Parse(m.Groups[1].Value) - 1) / 14).ToArray();

    // The litter's kinds as the screen names them, in type order, and the bins' names for them.
    internal static readonly string[] Kinds = { "KeHui", "ChuYu", "YouHai", "QiTa" }, KindNames = { "可回收物", "厨余垃圾", "有害垃圾", "其他垃圾" };

    // The game started one command at a time, and the kinds of the litter it shows.
    internal static string[] Litter(GameHost.Game g) =>
        Regex.Matches(g.Do("wait 2", "click BtnStart", "wait 3", "tree 3dgarbageparent"), @"(\w+)\(Clone\)").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public void LitterOnTheRightBinGivesTwoAWrongBinShowsTheDescriptionAndTheTimerRefills()
    {
        var save = Save(new[] { 3, 3, 3, 3 }, extra: ",\"garbageCount\":9,\"GameOneLastTime\":\"" + DateTime.Now.AddSeconds(-200) + "\"");
        string a, b;
        using (var g = new GameHost.Game(save))
        {
            // The first item on its own bin, then an item of another kind on that bin.
            var litter = Litter(g);
            Assert.Equal(10, litter.Length);
            (a, b) = (litter[0], litter.First(x => x != litter[0]));
            // A drop where nothing lies takes nothing and puts the bins away.
            Assert.DoesNotContain("GarbageCans", g.Do($"drag 3dgarbageparent/{a}(Clone) 200,200", "tree GameOneView(Clone)"));
            Assert.Contains("TextGarbageNum \"14\"", g.Do($"drag 3dgarbageparent/{a}(Clone) Can{a}", "wait 1.5", "tree BtnWarehouse"));
            Assert.Matches("TextContent \".+属于" + KindNames[Array.IndexOf(Kinds, b)], g.Do($"drag 3dgarbageparent/{b}(Clone) Can{a}", "tree TextContent"));
        }
        Assert.Equal(new[] { 3, 3, 3, 3 }.Select((x, i) => Kinds[i] == a ? 5 : x), Ints(GameHost.Data(save).GetProperty("GarbageList")));
        Assert.Equal("8", GameHost.Saved(save, "garbageCount"));
    }

    [Fact]
    public void SortedPilesPickupsSurviveARestartCreditMoneyAndGarbageAndAPileClearedInPlayComesBack()
    {
        // Four saved piles are too few for the return loop at start; the fifth, sorted in play, makes it run once one is cleared.
        // After its 30 s the loop draws a saved pile a frame at a time until it finds the cleared one, so it is given 5 s more.
        var dumps = "[" + string.Join(",", Enumerable.Range(0, 4).Select(i => "{\"ID\":" + i + ",\"Money\":24,\"GarbageData\":{\"GarbageList\":[5,2,5,0]},\"dumpState\":1}")) + "]";
        var save = Save(new[] { 3, 3, 3, 3 }, dumps);
        var o = Play(save, new[] { "tree BtnGarbageParent", "tree ParentMoney", "click GarbageDump(Clone)#5", "wait 2" }.Concat(Sort("BtnDeduct")).Concat(new[] { "wait 0.5",
            "click BtnAddMoneyItem(Clone)#1", "click BtnAddGarbage(Clone)#1", "click BtnAddGarbage(Clone)#2", "click BtnAddGarbage(Clone)#3",
            "wait 35", "tree ImageMoney", "tree BtnWarehouse" }).ToArray());
        Assert.Equal(4, Regex.Matches(GameHost.Between(o, "tree ParentMoney"), "BtnAddMoneyItem").Count);
        Assert.Equal(12, Regex.Matches(GameHost.Between(o, "tree BtnGarbageParent"), "BtnAddGarbage\\(Clone\\)").Count);
        Assert.Contains("TextMoney \"24\"", GameHost.Between(o, "tree ImageMoney"));
        Assert.Contains("TextGarbageNum \"24\"", GameHost.Between(o, "tree BtnWarehouse"));
        Assert.Contains("genrate garabgedump", o);
        var data = GameHost.Data(save);
        Assert.Equal(24, data.GetProperty("MMoney").GetInt32());
        Assert.Equal(new[] { 1, 2, 3, 4 }, data.GetProperty("GarbageDumpState").EnumerateArray().Select(x => x.GetProperty("ID").GetInt32()).ToArray());
        Assert.Equal(0, data.GetProperty("GarbageDumpPosDatas")[0].GetProperty("ID").GetInt32());
        Assert.Equal("1", GameHost.Saved(save, DateTime.Now.ToShortDateString() + "GarbageDumpSortCountStr"));
    }

    [Fact]
    public void SortingCountsRightBinsDeductsWrongOnesAndClosingGivesNothing()
    {
        var save = Save(new[] { 3, 3, 3, 3 });
        var o = Play(save, new[] { "click GarbageDump(Clone)#1", "wait 2" }.Concat(Sort("BtnDeduct"))
            .Concat(new[] { "wait 0.5", "click GarbageDump(Clone)#2", "wait 2", "tree GarbageSortPanel(Clone)/Cans", "click GarbageSortPanel(Clone)/BtnClose", "tree UIMgr/Level2" }).ToArray());
        var types = Types(o);
        Assert.Equal(12, types.Length);
        var expected = new int[4];
        for (int i = 0; i < 12; i++) if (types[i] == i % 4) expected[i % 4]++;
        Assert.Equal(12 - expected.Sum(), Regex.Matches(o, "> click FenLeiCuoWu/BtnDeduct\n(?!error)").Count);
        Assert.Contains("SortCanQiTa", GameHost.Between(o, "tree GarbageSortPanel(Clone)/Cans"));
        Assert.DoesNotContain("GarbageSortPanel", GameHost.Between(o, "tree UIMgr/Level2"));
        var dumps = GameHost.Data(save).GetProperty("GarbageDumpState");
        Assert.Equal(1, dumps.GetArrayLength());
        Assert.Equal(expected, Ints(dumps[0].GetProperty("GarbageData").GetProperty("GarbageList")));
        Assert.Equal(expected.Sum() * 2, dumps[0].GetProperty("Money").GetInt32());
    }

    [Fact]
    public void TheMountainSortsGivesGarbagePickupsThatOutlastARestartAndRefusesAfterTenADay()
    {
        var key = DateTime.Now.ToShortDateString() + "MountainSortCountStr";
        var save = Save(new[] { 3, 3, 3, 3 }, extra: ",\"" + key + "\":9");
        // Every item lands in its type (the ad recovers the wrong drops): one pickup a type shown.
        var o = Play(save, new[] { "click GarbageMountain", "wait 2" }.Concat(Sort("BtnAds", allOnFirstBin: true))
            .Concat(new[] { "wait 0.5", "tree ParentMoney", "tree BtnGarbageParent", "click BtnAddGarbage(Clone)#1", "wait 1.5", "click GarbageMountain", "wait 2", "tree UIMgr/Level2" }).ToArray());
        int kinds = Types(o).Distinct().Count();
        Assert.DoesNotContain("BtnAddMoneyItem", GameHost.Between(o, "tree ParentMoney"));
        Assert.Equal(kinds, Regex.Matches(GameHost.Between(o, "tree BtnGarbageParent"), "BtnAddGarbage\\(Clone\\)").Count);
        Assert.DoesNotContain("GarbageSortPanel", GameHost.Between(o, "tree UIMgr/Level2"));
        Assert.Equal("10", GameHost.Saved(save, key));
        // One pickup collected, a restart: the others are still there, and collecting them empties the mountain's entry.
        var r = Play(save, "tree BtnGarbageParent", "click BtnAddGarbage(Clone)#1", "click BtnAddGarbage(Clone)#2", "click BtnAddGarbage(Clone)#3", "wait 1.5", "tree BtnWarehouse");
        Assert.Equal(kinds - 1, Regex.Matches(GameHost.Between(r, "tree BtnGarbageParent"), "BtnAddGarbage\\(Clone\\)").Count);
        Assert.Contains("TextGarbageNum \"24\"", GameHost.Between(r, "tree BtnWarehouse"));
        Assert.Equal(24, Ints(GameHost.Data(save).GetProperty("GarbageList")).Sum());
        Assert.Equal(0, GameHost.Data(save).GetProperty("GarbagesMountain").GetArrayLength());
    }

    [Fact]
    public void TheWarehouseShowsCountsRefusesPickupsWhenFullAndGrowsAfterARewardAd()
    {
        var save = Save(new[] { 50, 50, 40, 0 }, backpack: 1);
        string o;
        using (var g = new GameHost.Game(save))
        {
            var a = Litter(g)[0];
            o = g.Do($"drag 3dgarbageparent/{a}(Clone) Can{a}", "tree TextContent", "click BtnWarehouse", "wait 1", "tree WarehousePanel(Clone)",
                "click BtnZengMax", "wait 1", "tree WarehousePanel(Clone)", "tree BtnWarehouse");
        }
        Assert.Contains("垃圾桶快满了", GameHost.Between(o, "tree TextContent"));
        var first = o.Split("> tree WarehousePanel(Clone)")[1].Split("\n> ")[0];
        Assert.Matches("NumKeHui \"50\"[\\s\\S]*NumQiTa \"0\"[\\s\\S]*AllNum \"140\"\\s+TextMax \"150\"\\s+Slider \\[slider 140\\]", first);
        Assert.Contains("[GDT] RewardVideoAd(YOUR_REWARD_AD_ID) OnRewarded", o);
        Assert.Contains("TextMax \"200\"", GameHost.Between(o, "tree WarehousePanel(Clone)"));
        Assert.Contains("TextMax \"/200\"", GameHost.Between(o, "tree BtnWarehouse"));
        Assert.Equal(2, GameHost.Data(save).GetProperty("backpackLevel").GetInt32());
        Assert.Equal(new[] { 50, 50, 40, 0 }, Ints(GameHost.Data(save).GetProperty("GarbageList")));
    }

    [Fact]
    public void TheSortingAdRunsTheFullScreenVideoAndItsRewardRecoversAWrongItem()
    {
        var save = Save(new[] { 3, 3, 3, 3 });
        var o = Play(save, new[] { "click GarbageDump(Clone)#1", "wait 2" }.Concat(Sort("BtnAds", allOnFirstBin: true)).Concat(new[] { "wait 0.5", "tree UIMgr" }).ToArray());
        var types = Types(o);
        Assert.Matches(@"OnAdLoaded[\s\S]*OnAdShown[\s\S]*OnVideoCompleted[\s\S]*OnAdClosed", o.Substring(o.IndexOf("event PlayAds label=YOUR_SORT_REWARD_AD_ID")));
        Assert.DoesNotContain("TextLoading", GameHost.Between(o, "tree UIMgr"));
        var counts = Enumerable.Range(0, 4).Select(t => types.Count(x => x == t)).ToArray();
        var dump = GameHost.Data(save).GetProperty("GarbageDumpState")[0];
        Assert.Equal(counts, Ints(dump.GetProperty("GarbageData").GetProperty("GarbageList")));
        Assert.Equal(24, dump.GetProperty("Money").GetInt32());
    }

    [Fact]
    public void RulesCapacityDrawsAndTheMountainsDailyLimit()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", GameHost.NewSave());
        ExcelDataManager.Instance.mConstNumberSerialize = Resources.Load<ConstNumberSerialize>("DataObject/ConstNumberSerialize");
        ExcelDataManager.Instance.mGarbagelistSerialize = Resources.Load<GarbagelistSerialize>("DataObject/GarbagelistSerialize");
        var go = new GameObject("GameManager");
        go.SetActive(false);
        GameManager.Instance = go.AddComponent<GameManager>();
        var data = GameManager.Instance.MData = new GarbageData();

        // Capacity: 100, then 50 more a reward, saved.
        Assert.Equal(100, data.GetBackpackMax());
        data.AddBackpackLevel();
        data.AddBackpackLevel();
        Assert.Equal(200, data.GetBackpackMax());
        Assert.Equal(2, PlayerPrefsManager.GetGarbageData().backpackLevel);

        // Sorting draws 12 distinct items while 80 piles or fewer are saved, then four of each type.
        var easy = GarbageSortManager.Instance.RadmonChooseGarbageData();
        Assert.Equal(12, easy.Distinct().Count());
        data.GarbageDumpState.AddRange(Enumerable.Range(0, 81).Select(i => new GarbageStateData()));
        var hard = GarbageSortManager.Instance.RadmonChooseGarbageData();
        Assert.Equal(16, hard.Distinct().Count());
        Assert.All(hard.GroupBy(g => g.GarbageType), g => Assert.Equal(4, g.Count()));

        // The mountain allows ten sorts a day.
        data.GarbageDumpState.Clear();
        for (int i = 0; i < 9; i++) GarbageMountainManager.Instance.AddCount();
        Assert.True(GarbageMountainManager.Instance.IsCanSort());
        GarbageMountainManager.Instance.AddCount();
        Assert.False(GarbageMountainManager.Instance.IsCanSort());
        Assert.Equal(10, PlayerPrefsManager.GetInt(DateTime.Now.ToShortDateString() + "MountainSortCountStr"));
    }
}
