// Issue 6: roads (job 18) and traffic (job 19), played from the example past the tutorial, and the road rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Issue6Tests
{
    // Past the tutorial, with the litter just collected so that nothing lies on the ground for two minutes, and the six
    // piles (which stand on random straight road tiles) saved on the west road, away from the roads the tests draw.
    static string Save()
    {
        var data = new JsonObject
        {
            ["BuildingPosDatas"] = JsonNode.Parse(File.ReadAllText(Path.Combine(GameHost.ResourcesRoot(), "DefaultBuildingPosDataList.json")))["list"].DeepClone(),
            ["RoadDatas"] = JsonNode.Parse(File.ReadAllText(Path.Combine(GameHost.ResourcesRoot(), "DefaultRoadDataList.json")))["list"].DeepClone(),
            ["GarbageDumpState"] = JsonNode.Parse("[{\"ID\":0}]"),
            ["GarbageDumpPosDatas"] = new JsonArray(Enumerable.Range(0, 6).Select(i => JsonNode.Parse($"{{\"ID\":{i},\"pos\":{{\"x\":24,\"y\":0.6,\"z\":{-20 - i}}}}}")).ToArray()),
        };
        var save = GameHost.NewSave();
        File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31,\"garbageCount\":0,\"GameOneLastTime\":\"" + DateTime.Now + "\",\"GarbageData\":" + JsonSerializer.Serialize(data.ToJsonString()) + "}");
        return save;
    }

    static string Play(string save, params string[] commands) =>
        GameHost.Run(save, new[] { "wait 2", "click BtnStart", "wait 3" }.Concat(commands).ToArray());

    [Fact]
    public void RoadsAreDrawnRefusedOverABuildingDeletedAndKept()
    {
        var save = Save();
        var o = Play(save, "click BtnView", "wait 1", "click BuildingIcon5", "wait 2",
            "drag 41,-16 39,-14", "tree TextContent", "click BtnCancel",
            "drag 44,-14 40,-14", "click BtnConfig", "wait 1", "tree BuildingIcon5",
            "drag 42,-14 42,-16", "click BtnConfig",
            "click ToggleDelete", "click road:(43.00, 0.00, -14.00)", "tree road:(43.00, 0.00, -14.00)", "click BtnConfig", "wait 1");
        Assert.Contains("TextContent \"道路不能建造在建筑物上\"", GameHost.Between(o, "tree TextContent"));
        Assert.Equal("BuildingIcon5 [button]", GameHost.Between(o, "tree BuildingIcon5").Split('\n')[1]);
        Assert.Contains("BuildingBox(Clone)", GameHost.Between(o, "tree road:(43.00"));
        Assert.DoesNotContain("Exception", o);

        var again = Play(save, "tree RoadPrefab", "click BtnView", "wait 1", "tree BuildingIcon5");
        var roads = GameHost.Between(again, "tree RoadPrefab");
        Assert.Contains("road:(40.00, 0.00, -14.00)\n    zhixiandao(Clone)", roads);
        Assert.Contains("road:(42.00, 0.00, -14.00)\n    zhuanwan(Clone)", roads);
        Assert.Contains("road:(42.00, 0.00, -16.00)", roads);
        Assert.Contains("road:(44.00, 0.00, -14.00)\n    zhixiandao(Clone)", roads);
        Assert.DoesNotContain("road:(43.00, 0.00, -14.00)", roads);
        Assert.DoesNotContain("road:(41.00, 0.00, -16.00)", roads);
        Assert.Equal("BuildingIcon5 [button]", GameHost.Between(again, "tree BuildingIcon5").Split('\n')[1]);
        Assert.Contains("\"id\":5,\"pos\":{\"x\":39.0,\"y\":0.0,\"z\":-14.0},\"eulerAngles\":{\"x\":0.0,\"y\":90.0,\"z\":0.0},\"level\":0,\"mBuildingState\":0", GameHost.Saved(save, "GarbageData"));
    }

    [Fact]
    public void TheGuidesRoadAreaClosesWhenItsRoadIsConfirmed()
    {
        var save = Save();
        File.WriteAllText(save, File.ReadAllText(save).Replace("\"CurrentGuideStep\":31", "\"CurrentGuideStep\":20"));
        var o = Play(save, "click BtnView", "wait 1", "click BuildingIcon5", "wait 2", "tree RoadArea",
            "drag 43,-15 43,-13", "click BtnConfig", "wait 1", "tree RoadArea");
        // The area shows while the guide waits for the road, and goes with the step.
        Assert.StartsWith("> tree RoadArea\nRoadArea", o.Substring(o.IndexOf("> tree RoadArea")));
        Assert.Equal("21", GameHost.Saved(save, "CurrentGuideStep"));
        Assert.DoesNotContain("\nRoadArea", GameHost.Between(o, "tree RoadArea"));
    }

    [Fact]
    public void PeopleAndCarsComeOutOnTheRoads()
    {
        var o = Play(Save(), "wait 5", "tree HumanParent", "tree CarParent");
        // Two people and one car a building: twelve buildings in the default town.
        Assert.Equal(24, Regex.Matches(GameHost.Between(o, "tree HumanParent"), @"\n  (Man|Man2|Woman|Woman2)\(Clone\)").Count);
        Assert.Equal(12, Regex.Matches(GameHost.Between(o, "tree CarParent"), @"\n  (ChuZuChe|HuoChe|KaChe|QiChe)\(Clone\)").Count);
        Assert.DoesNotContain("Exception", o);
        Assert.DoesNotContain("FindNextRoad", o);
    }
}

// The road rules on tiles built in this process, far from anything else in the scene.
public class Issue6RoadRules : IDisposable
{
    readonly List<GameObject> made = new List<GameObject>();

    public Issue6RoadRules()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", GameHost.NewSave());
        if (GameManager.Instance == null)
        {
            var go = new GameObject("GameManager");
            go.SetActive(false);
            GameManager.Instance = go.AddComponent<GameManager>();
            made.Add(go);
        }
        GameManager.Instance.MData = new GarbageData();
        RoadManager.Instance.RoadsDic = new Dictionary<Vector3, Road>();
    }

    static void Step(int frames = 1) { for (int i = 0; i < frames; i++) EngineLoop.Step(); }

    // Tiles at these grid cells (around x 500, z 500), linked to their grid neighbours as RoadPanel links them.
    Dictionary<Vector3, Road> Town(params (int x, int z)[] cells)
    {
        // As in the game, the town's models are loaded before a tile is drawn.
        foreach (var model in new[] { "zhixiandao", "zhuanwan", "tzilu", "shizilu" }) ResourceMgr.Instance.Load<UnityEngine.Object>("Prefabs/Road/" + model, _ => { });
        Step(2);
        var set = cells.Select(c => new Vector3(500 + c.x, 0, 500 + c.z)).ToList();
        foreach (var p in set)
        {
            var road = new GameObject("road").AddComponent<Road>();
            road.transform.position = p;
            road.Init(p, null);
            made.Add(road.gameObject);
            road.AddRoads(set.Where(q => Vector3.Distance(q, p) == 1).ToList());
            RoadManager.Instance.RoadsDic.Add(p, road);
            GameManager.Instance.MData.RoadDatas.Add(road.roadData);
        }
        Step(2);
        foreach (var road in RoadManager.Instance.RoadsDic.Values) road.SetDefaultState();
        return RoadManager.Instance.RoadsDic;
    }

    static Vector3 At(int x, int z) => new Vector3(500 + x, 0, 500 + z);

    [Fact]
    public void TilesTakeTheirShapeAndADeleteStopsAtJunctions()
    {
        // A row from x 0 to 4 with branches at (1,-1) and (3,1): T junctions at x 1 and 3.
        var roads = Town((0, 0), (1, 0), (2, 0), (3, 0), (4, 0), (1, -1), (3, 1));
        Assert.Equal(RoadType.Horizontal, roads[At(0, 0)].CurRoadType);
        Assert.Equal(RoadType.Vertical, roads[At(1, -1)].CurRoadType);
        Assert.Equal(RoadType.TCrossLeft, roads[At(1, 0)].CurRoadType);
        Assert.Equal(RoadType.TCrossRight, roads[At(3, 0)].CurRoadType);
        Assert.Equal("tzilu(Clone)", roads[At(3, 0)].GetComponentInChildren<MeshRenderer>().name);
        Assert.True(roads[At(1, 0)].CheckRoadCanDelete());
        Assert.False(roads[At(2, 0)].CheckRoadCanDelete());
        // A diagonal tile is no neighbour.
        roads[At(0, 0)].AddRoad(At(1, -1));
        Assert.Equal(new[] { At(1, 0) }, roads[At(0, 0)].roadData.nearRoads.ToArray());

        // Tapping the one tile between the two junctions marks it alone; cancel puts it back.
        roads[At(2, 0)].ClickDeleteRoad();
        Step();
        Assert.Equal(new[] { At(2, 0) }, RoadManager.Instance.DeleteRoadsDic.Keys.ToArray());
        Assert.Equal(2, RoadManager.Instance.SubRoadsDic.Count);
        RoadManager.Instance.CancelDeleteList();
        Assert.Empty(RoadManager.Instance.DeleteRoadsDic);
        Assert.Empty(RoadManager.Instance.SubRoadsDic);

        // Confirmed, it leaves the town and the save, and both junctions turn into corners.
        roads[At(2, 0)].ClickDeleteRoad();
        RoadManager.Instance.ConfigDeleteList();
        Step();
        Assert.False(roads.ContainsKey(At(2, 0)));
        Assert.DoesNotContain(GameManager.Instance.MData.RoadDatas, d => d.pos == At(2, 0));
        Assert.Equal(new[] { At(0, 0), At(1, -1) }, roads[At(1, 0)].roadData.nearRoads.ToArray());
        Assert.Equal(RoadType.UpLeft, roads[At(1, 0)].CurRoadType);
        Assert.Equal(RoadType.LeftUp, roads[At(3, 0)].CurRoadType);
        Assert.Equal("zhuanwan(Clone)", roads[At(3, 0)].GetComponentInChildren<MeshRenderer>().name);
        Assert.Contains("\"x\":504.0", PlayerPrefs.GetString("GarbageData"));
        Assert.DoesNotContain("\"x\":502.0", PlayerPrefs.GetString("GarbageData"));

        // Tapping a junction marks nothing.
        roads[At(3, 0)].ClickDeleteRoad();
        Assert.Empty(RoadManager.Instance.DeleteRoadsDic);
    }

    [Fact]
    public void APileTakesAStraightTileOrWithNoneAnotherTile()
    {
        // Two ends and a corner: no straight tile has two neighbours.
        var roads = Town((0, 0), (1, 0), (1, 1));
        var draw = System.Threading.Tasks.Task.Run(() => RoadManager.Instance.RandomRoad());
        Assert.True(draw.Wait(10_000), "RandomRoad never returned");
        Assert.Contains(draw.Result, roads.Values);
    }

    [Fact]
    public void WalkersKeepToTheRoadsTurnAtCornersAndJunctionsAndTurnBackAtEnds()
    {
        // An L with a T: a row x 0..4, a corner at (4,0) going up to (4,3), and a branch down at (2,-1)..(2,-2).
        var cells = new[] { (0, 0), (1, 0), (2, 0), (3, 0), (4, 0), (4, 1), (4, 2), (4, 3), (2, -1), (2, -2) };
        var roads = Town(cells);
        UnityEngine.Random.InitState(7);
        var walkers = Enumerable.Range(0, 4).Select(i =>
        {
            var w = new GameObject("walker").AddComponent<MoveRoadObj>();
            made.Add(w.gameObject);
            w.Init(roads[At(1, 0)]);
            return w;
        }).ToList();

        var visited = new HashSet<(int, int)>();
        for (int f = 0; f < 30 * 40; f++)
        {
            Step();
            foreach (var w in walkers)
            {
                var p = w.transform.position;
                var cell = (Mathf.RoundToInt(p.x) - 500, Mathf.RoundToInt(p.z) - 500);
                Assert.Contains(cell, cells);
                visited.Add(cell);
            }
        }
        // Both ends of the L and the end of the branch are reached: corners, the junction and the dead ends were all passed.
        Assert.Contains((0, 0), visited);
        Assert.Contains((4, 3), visited);
        Assert.Contains((2, -2), visited);
    }

    public void Dispose()
    {
        foreach (var go in made) UnityEngine.Object.DestroyImmediate(go);
        RoadManager.Instance.RoadsDic = new Dictionary<Vector3, Road>();
        RoadManager.Instance.DeleteRoadsDic.Clear();
        RoadManager.Instance.SubRoadsDic.Clear();
    }
}
