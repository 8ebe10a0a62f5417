// Issue 5: building, moving, upgrading, producing, the guide building's video, tips and prizes, played from the example past the tutorial.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using PriroNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Half of these tests drive the host example through prepared saves and read its printed trees and
/// the saved JSON; the other half build a GameManager in this process and call the rules directly,
/// with a fresh PlayerPrefs file each time.
/// </summary>
public class Issue5Tests
{
    /// <summary>
    /// The parsed list still belongs to its parsed document, and System.Text.Json refuses to attach
    /// a node that already has a parent, so it is deep-cloned before being put into the new save
    /// object.
    /// </summary>
    static JsonNode Default(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(GameHost.ResourcesRoot(), name + ".json")))["list"].DeepClone();

    // A save past the tutorial: the default town with this money, level and garbage; the compost plant (buildingId 2)
    // has watched its video when watched is set; extra is more PlayerPrefs keys.
    static string Save(int money, int level = 1, int exp = 0, int garbage = 3, bool watched = false, string extra = "")
    {
        var buildings = Default("DefaultBuildingPosDataList");
        if (watched)
        {
            // State 0 is written over the compost plant's saved state, and the GuideBuilding2 key
            // marks its video as seen; the extra text must begin with a comma because it is
            // appended after the GarbageData value.
            foreach (var b in buildings.AsArray().Where(b => (int)b["buildingId"] == 2)) b["mBuildingState"] = 0;
            extra += ",\"GuideBuilding2\":1";
        }
        var data = new JsonObject
        {
            ["GarbageList"] = new JsonArray(garbage, garbage, garbage, garbage),
            ["MMoney"] = money,
            ["Level"] = level,
            ["Exp"] = exp,
            ["BuildingPosDatas"] = buildings,
            ["RoadDatas"] = Default("DefaultRoadDataList"),
        };
        var save = GameHost.NewSave();
        // The GarbageData object is serialized to text and then serialized again, because the save
        // keeps it as a quoted JSON string.
        File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31,\"GarbageData\":" + JsonSerializer.Serialize(data.ToJsonString()) + extra + "}");
        return save;
    }

    /// <summary>
    /// The fixed prefix waits for the boot, taps BtnStart and waits for the main scene, so every
    /// command passed in runs in the town.
    /// </summary>
    static string Play(string save, params string[] commands) =>
        GameHost.Run(save, new[] { "wait 2", "click BtnStart", "wait 3" }.Concat(commands).ToArray());

    /// <summary>
    /// First throws when no building has that id, so a missing placement fails the test at this
    /// point.
    /// </summary>
    static JsonElement Placed(string save, int id) => GameHost.Data(save).GetProperty("BuildingPosDatas").EnumerateArray().First(b => b.GetProperty("id").GetInt32() == id);

    /// <summary>
    /// Only x and z are compared; the height of a placed building is not checked.
    /// </summary>
    static (float x, float z) Pos(JsonElement b) => (b.GetProperty("pos").GetProperty("x").GetSingle(), b.GetProperty("pos").GetProperty("z").GetSingle());

    [Fact]
    public void Job12BuildPaysGivesExpAndSavesOverlapLockAndGoldAreRefused()
    {
        var save = Save(money: 900);
        // In order: a locked card (#3, unlocked at level 2) is refused, card #1 is dropped where
        // it overlaps and then moved and confirmed for 500, card #2 then costs more than the 400
        // that remain, and a public building is placed and cancelled once before being placed and
        // confirmed.
        var o = Play(save, new[] { "click BtnFactory", "wait 1", "tree Cards", "click BtnFactory(Clone)#1", "tree JieShaoGongChang",
                "drag BtnFactory(Clone)#3 31,-13", "tree TextContent",
                "drag BtnFactory(Clone)#1 27,-11", "tree DropPanel", "tree DragInfo", "click BtnBuildConfirm", "tree TextMoney",
                "drag Building01_0(Clone) 31,-13", "tree MainUI(Clone)/DropPanel", "click BtnBuildConfirm", "wait 0.5",
                "tree ImageMoney", "tree BtnLevel", "tree BuildingPanel(Clone)/Cards", "drag BtnFactory(Clone)#2 29,-13", "tree Canvas/LackingGoldPanel", "click Lacking_Gold/Btn_X",
                "click BuildingPanel(Clone)/BtnClose", "click BtnPublicBuilding", "wait 1",
                "drag BtnFactory(Clone)#1 29,-13", "click BtnBuildCancel", "wait 0.5", "tree BuildingParent",
                "drag BtnFactory(Clone)#1 29,-13", "click BtnBuildConfirm", "wait 0.5" });

        var cards = GameHost.Between(o, "tree Cards");
        // The counts on the cards fall from 3 to 2 after one factory is built, which shows the
        // card reads the number that can still be built.
        Assert.Contains("TextName \"纸品回收厂\"\n    CountBG\n      TextCount \"3\"", cards);
        Assert.Contains("TextName \"发电厂\"\n    Lock <Lock>", cards);
        Assert.Contains("JiaGe_Text \"500\"", GameHost.Between(o, "tree JieShaoGongChang"));
        Assert.Contains("此建筑物还没有解锁，请继续努力!解锁等级：2", GameHost.Between(o, "tree TextContent"));
        Assert.Contains("BtnBuildConfirm <Confirm> [button disabled]", GameHost.Between(o, "tree DropPanel"));
        Assert.Contains("Tixing_Drag \"建筑与其他建筑重叠\"", GameHost.Between(o, "tree DragInfo"));
        Assert.Contains("TextMoney \"900\"", GameHost.Between(o, "tree TextMoney"));
        Assert.Contains("BtnBuildConfirm <Confirm> [button]", GameHost.Between(o, "tree MainUI(Clone)/DropPanel"));
        // After is used here because the money tree comes late in the log and nothing after it
        // could match a different TextMoney.
        Assert.Contains("TextMoney \"400\"", GameHost.After(o, "tree ImageMoney"));
        Assert.Contains("TextLevel \"2\"", GameHost.After(o, "tree BtnLevel"));
        Assert.Contains("TextName \"纸品回收厂\"\n    CountBG\n      TextCount \"2\"", GameHost.Between(o, "tree BuildingPanel(Clone)/Cards"));
        Assert.Contains("Lacking_Gold <PopupBg>", GameHost.After(o, "tree Canvas/LackingGoldPanel"));
        // Splitting on the name gives one more piece than it has occurrences, so 4 pieces means
        // three parks: the cancelled placement added none.
        Assert.Equal(4, GameHost.Between(o, "tree BuildingParent").Split("Building09_0(Clone)").Length);

        var data = GameHost.Data(save);
        // The money trace is 900 − 500 for the factory = 400, then the confirmed park takes it to
        // 100, so the park cost 300; the 50 exp comes from building, and it was enough to raise
        // the level shown to 2.
        Assert.Equal(100, data.GetProperty("MMoney").GetInt32());
        Assert.Equal(50, data.GetProperty("Exp").GetInt32());
        // The factory gets id 12 and the park id 13, after the twelve buildings of the default
        // town, so the save ends with 14.
        var built = Placed(save, 12);
        Assert.Equal(1, built.GetProperty("buildingId").GetInt32());
        Assert.Equal((31f, -13f), Pos(built));
        Assert.Equal(14, data.GetProperty("BuildingPosDatas").GetArrayLength());

        // A second run on the same save shows that the factory is rebuilt from the saved data.
        Assert.Contains("Building01_0(Clone)", Play(save, "tree BuildingParent"));
        // The park, built below its upgrade level, comes back as None (not Creating), so its state is worked out again.
        Assert.Equal((int)BuildingState.None, Placed(save, 13).GetProperty("mBuildingState").GetInt32());
    }

    [Fact]
    public void Job13MoveByLongPressConfirmOrCancel()
    {
        var save = Save(money: 0);
        // The 1.2 s press is the long press that starts a move; the first building is moved and
        // confirmed, the second is moved and then cancelled, with money 0 to show that moving is
        // free.
        var o = Play(save, "press Building09_0(Clone)#1 1.2", "tree DropPanel", "drag Building09_0(Clone)#1 29,-13", "drag Building09_0(Clone)#1 29,-13",
            "click BtnBuildConfirm", "wait 0.5", "press Building09_0(Clone)#2 1.2", "drag Building09_0(Clone)#2 31,-13", "drag Building09_0(Clone)#2 31,-13",
            "click BtnBuildCancel", "wait 0.5", "tree MainUI(Clone)/DropPanel");

        Assert.Contains("BtnBuildCancel <Cancel> [button]", GameHost.Between(o, "tree DropPanel"));
        // After the cancel the drop panel is gone, which the tree command prints as no active
        // object.
        Assert.Contains("no active object", GameHost.Between(o, "tree MainUI(Clone)/DropPanel"));
        Assert.Equal((29f, -13f), Pos(Placed(save, 0)));
        // Building 6 is expected back at 28,-19, not at the 31,-13 it was dragged to, because the
        // move was cancelled.
        Assert.Equal((28f, -19f), Pos(Placed(save, 6)));
    }

    [Fact]
    public void Job14UpgradeByDroppingTheCoinSwapsTheModelAndLackGoldShows()
    {
        // Level 3 allows the park's upgrade, and watched keeps the compost plant out of its guide
        // state so its icon opens the upgrade panel.
        var save = Save(money: 700, level: 3, exp: 150, watched: true);
        // The coin is dropped on the park and the 5.5 s wait covers the upgrade, 700 − 300 = 400;
        // the compost plant's upgrade is then tried with only 400 left, which brings up the
        // lack-of-gold popup.
        var o = Play(save, "click BtnView", "wait 1", "tree ParentBuildingIcon", "click BuildingIcon0", "wait 2", "tree BuildingUpgradePanel(Clone)",
            "drag CostMoneyItem Building09_0(Clone)#1", "wait 5.5", "tree BuildingParent", "tree ImageMoney",
            "click BuildingIcon4", "wait 2", "drag CostMoneyItem Building02_0(Clone)", "tree Canvas/LackGold");

        Assert.Contains("BuildingIcon0 <jingyanzhi(Clone)> [button]", GameHost.Between(o, "tree ParentBuildingIcon"));
        Assert.Contains("TextMoney \"300\"", GameHost.Between(o, "tree BuildingUpgradePanel(Clone)"));
        Assert.Contains("Building09_1(Clone)", GameHost.Between(o, "tree BuildingParent"));
        Assert.Contains("TextMoney \"400\"", GameHost.Between(o, "tree ImageMoney"));
        Assert.Contains("Lack_Gold <PopupBg>", GameHost.After(o, "tree Canvas/LackGold"));
        // Only the park's level rose; the compost plant (id 4) stays at 0 because its upgrade was
        // refused.
        Assert.Equal(1, Placed(save, 0).GetProperty("level").GetInt32());
        Assert.Equal(0, Placed(save, 4).GetProperty("level").GetInt32());
        Assert.Equal(400, GameHost.Data(save).GetProperty("MMoney").GetInt32());
    }

    [Fact]
    public void Job15ProductionUsesGarbageCountsDownAndIsCollectedForMoney()
    {
        var save = Save(money: 1000, watched: true);
        // Product 0 is put into seat 0, a second product is dropped on the building without enough
        // garbage, a seat is bought with BtnAdd, and after 9 s the finished product is collected
        // from the building's pickup button.
        var o = Play(save, "click Building02_0(Clone)", "wait 2", "tree GeneratingPanel(Clone)/Products",
            "drag Slot0/ProductItem(Clone) GeneraSeat(Clone)0", "tree GeneratingPanel(Clone)/Seats", "tree BtnWarehouse",
            "drag Slot0/ProductItem(Clone) Building02_0(Clone)", "tree Canvas/LackingGarbage", "click Btn_Queding",
            "click GeneraSeat(Clone)/BtnAdd", "wait 1", "tree Seats", "wait 9", "click GeneratingPanel(Clone)/BtnClose", "wait 0.5",
            "tree ParentBtnAddProductItem", "click BtnAddProductItem(Clone)", "wait 1.5", "tree ImageMoney");

        Assert.Contains("Lock <Lock>", GameHost.Between(o, "tree GeneratingPanel(Clone)/Products"));
        Assert.Contains("ImageItem <Product04(Clone)>", GameHost.Between(o, "tree GeneratingPanel(Clone)/Seats"));
        Assert.Contains("TextCost \"20\"", GameHost.Between(o, "tree GeneratingPanel(Clone)/Seats"));
        // Each kind starts at 3, so 12 in total; the product used 2 of kind 1, which leaves 3 − 2
        // = 1 there and 12 − 2 = 10 shown.
        Assert.Contains("TextGarbageNum \"10\"", GameHost.Between(o, "tree BtnWarehouse"));
        Assert.Contains("LaJiTong <LaJiTong-03(Clone)>", GameHost.Between(o, "tree Canvas/LackingGarbage"));
        Assert.DoesNotContain("BtnAdd", GameHost.Between(o, "tree Seats"));
        Assert.Contains("BtnAddProductItem(Clone) <Product04(Clone)>", GameHost.Between(o, "tree ParentBtnAddProductItem"));
        // The 20 shown as the seat's cost equals the rise in money, 1000 → 1020, after the product
        // is collected.
        Assert.Contains("TextMoney \"1020\"", GameHost.After(o, "tree ImageMoney"));

        var data = GameHost.Data(save);
        Assert.Equal(1020, data.GetProperty("MMoney").GetInt32());
        Assert.Equal(1, data.GetProperty("GarbageList")[1].GetInt32());
        // The bought seat is saved as SeatCount 1, and the finished product is removed from the
        // list once it is collected.
        Assert.Equal(1, Placed(save, 4).GetProperty("SeatCount").GetInt32());
        Assert.Equal(0, Placed(save, 4).GetProperty("GenerateProduceDatas").GetArrayLength());
    }

    [Fact]
    public void Job16TheGuideBuildingsVideoPlaysAndTheBuildingLeavesGuide()
    {
        // Without watched the compost plant is still in its guide state, so tapping its icon plays
        // the video instead of opening a panel.
        var save = Save(money: 0);
        var o = Play(save, "click BtnView", "wait 1", "tree BuildingIcon4", "click BuildingIcon4", "wait 1.5", "tree VideoPlayerPanel(Clone)", "wait 1.5",
            "tree UIMgr/Level2", "tree ParentBuildingIcon/BuildingIcon4");

        Assert.Contains("BuildingIcon4 <xuexiliuchengdonghua(Clone)>", GameHost.Between(o, "tree BuildingIcon4"));
        Assert.Contains("VideoPlayerPanel(Clone)\n  Video", GameHost.Between(o, "tree VideoPlayerPanel(Clone)"));
        Assert.DoesNotContain("VideoPlayerPanel(Clone)", GameHost.After(o, "tree UIMgr/Level2"));
        Assert.Contains("BuildingIcon4 [button]", GameHost.After(o, "tree ParentBuildingIcon/BuildingIcon4"));
        Assert.Equal("1", GameHost.Saved(save, "GuideBuilding2"));
        // When the video ends the GuideBuilding2 key is saved, and the plant leaves Guide for the
        // idle state.
        Assert.Equal((int)BuildingState.UnGenrating, Placed(save, 4).GetProperty("mBuildingState").GetInt32());
    }

    /// <summary>
    /// Each call points PlayerPrefs at a new temporary file, loads only the tables these rules
    /// read, and installs an inactive GameManager whose new GarbageData becomes the game's data and
    /// is returned.
    /// </summary>
    static GarbageData NewGame()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", GameHost.NewSave());
        ExcelDataManager.Instance.mBuildingDataSerialize = Resources.Load<BuildingDataSerialize>("DataObject/BuildingDataSerialize");
        ExcelDataManager.Instance.mProductDataSerialize = Resources.Load<ProductDataSerialize>("DataObject/ProductDataSerialize");
        ExcelDataManager.Instance.mTIPSlistSerialize = Resources.Load<TIPSlistSerialize>("DataObject/TIPSlistSerialize");
        ExcelDataManager.Instance.mGarbagecanlistSerialize = Resources.Load<GarbagecanlistSerialize>("DataObject/GarbagecanlistSerialize");
        ExcelDataManager.Instance.mConstNumberSerialize = Resources.Load<ConstNumberSerialize>("DataObject/ConstNumberSerialize");
        var go = new GameObject("GameManager");
        go.SetActive(false);
        GameManager.Instance = go.AddComponent<GameManager>();
        return GameManager.Instance.MData = new GarbageData();
    }

    /// <summary>
    /// The state is worked out again in place from the building's current fields; the function
    /// returns the result so each step reads as one assertion.
    /// </summary>
    static BuildingState Recalc(BuildingPosData b) { b.ReCalCurBuildingState(); return b.mBuildingState; }

    [Fact]
    public void RulesBuildingStateBuildCountAndWhichPanelOwnsTheBuildings()
    {
        var data = NewGame();
        // A factory first shows its video, and Guide is kept until the video clears it.
        var factory = new BuildingPosData(1, 0) { mBuildingState = BuildingState.None };
        // Setting GuideBuilding1 alone does not move the factory out of Guide, which the test then
        // resets to None by hand to show that the seen video leads to idle.
        Assert.Equal(BuildingState.Guide, Recalc(factory));
        PlayerPrefsManager.SetInt("GuideBuilding1", 1);
        Assert.Equal(BuildingState.Guide, Recalc(factory));
        factory.mBuildingState = BuildingState.None;
        // Then idle, producing, done; an upgrade the player level allows outranks them all.
        Assert.Equal(BuildingState.UnGenrating, Recalc(factory));
        factory.GenerateProduceDatas.Add(new GenerateProduceData { ProduceID = 1, CreateTime = DateTime.Now.ToString() });
        Assert.Equal(BuildingState.Genrating, Recalc(factory));
        // One item made a minute ago is enough for GenrateComplete, even though another is still
        // being made.
        factory.GenerateProduceDatas.Add(new GenerateProduceData { ProduceID = 1, CreateTime = DateTime.Now.AddMinutes(-1).ToString() });
        Assert.Equal(BuildingState.GenrateComplete, Recalc(factory));
        // A player level of 2 makes the factory upgradable, which outranks the finished item;
        // raising the factory's own level to 2 takes that away again.
        data.Level = 2;
        Assert.Equal(BuildingState.CanUpgrade, Recalc(factory));
        factory.level = 2;
        Assert.Equal(BuildingState.GenrateComplete, Recalc(factory));
        // A public building only waits for its upgrade level (3 for the park), and has none past its last level.
        var park = new BuildingPosData(9, 0) { mBuildingState = BuildingState.None };
        // The player level is still 2 here, below the park's 3, so the park stays None; at
        // building level 2 it has no further level to wait for.
        Assert.Equal(BuildingState.None, Recalc(park));
        data.Level = 3;
        Assert.Equal(BuildingState.CanUpgrade, Recalc(park));
        park.level = 2;
        Assert.Equal(BuildingState.None, Recalc(park));

        // The compost plant may stand twice: the count is what the save holds.
        var compost = ExcelDataManager.Instance.mBuildingDataSerialize.GetBuildingDataData(2);
        data.AddBuilding(new BuildingPosData(2, 0));
        Assert.True(BuildingPanel.CanCreateBuilding(compost));
        data.AddBuilding(new BuildingPosData(2, 0));
        Assert.False(BuildingPanel.CanCreateBuilding(compost));
        // Ids are handed out in order of adding, so the second compost plant added gets id 1.
        Assert.Equal(1, data.BuildingPosDatas[1].id);

        // Placing owns dragging; the production, upgrade and road panels refuse taps on buildings.
        var manager = BuildingsManager.Instance;
        manager.SetBuildingUIType(BuildingUIType.ModifyPos);
        Assert.True(manager.CanDragBuilding() && manager.CanOnClick());
        foreach (var panel in new[] { BuildingUIType.Generation, BuildingUIType.Upgrade, BuildingUIType.CreateRoad })
        {
            manager.SetBuildingUIType(panel);
            Assert.False(manager.CanDragBuilding() || manager.CanOnClick());
        }
        // After the reset no panel owns the buildings: taps work, but dragging needs placing mode
        // again.
        manager.ResetBuildingUIType();
        Assert.True(!manager.CanDragBuilding() && manager.CanOnClick());
    }

    // The first tip comes 310 s into play, too long to wait for through the example: the timer runs here from its last
    // second, on the building icon of the main view.
    [Fact]
    public void Job17TheTipTimerMarksAnIconItsTipCyclesAndThePrizePays()
    {
        var data = NewGame();
        GuideManager.Instance.CurrentGuideStep = 31;
        var ui = new GameObject("UIMgr");
        ui.SetActive(false);
        UIMgr.Instance = ui.AddComponent<UIMgr>();
        // TextID 20 is the last tip shown, so the next tip expected is 21.
        PlayerPrefs.SetInt("TextID", 20);
        var parent = new GameObject("ParentBuildingIcon").transform;
        var template = Resources.Load<GameObject>("Prefabs/UI/MainUI").transform.Find("MoveingSpriteManagerPanel/ParentBuildingIcon/BuildingIcon").gameObject;
        UnityEngine.Object.Instantiate(template, parent);
        // Two icons are made because the timer marks the last child of the parent; the first copy
        // stays inactive.
        var icon = UnityEngine.Object.Instantiate(template, parent).GetComponent<BuildingIcon>();
        icon.gameObject.SetActive(true);
        icon.Image.enabled = false;
        var timer = new GameObject("TIPSTimer").AddComponent<TIPS_Prefab>();
        timer.fu = parent.gameObject;
        // The first frame sets the timer to 310 s; lowering it to 0.5 s and stepping 30 frames
        // lets it run out without the wait.
        EngineLoop.Step();
        Assert.Equal(310f, timer.attackTimer, 0);
        timer.attackTimer = 0.5f;
        for (int i = 0; i < 30; i++) EngineLoop.Step();

        Assert.True(icon.Image.enabled && icon.Image_enabled && !timer.IsShow);
        Assert.Equal("TIPSOnClick(Clone)", icon.Image.sprite.name);
        // Tapping the mark shows tip 21 and saves 21 as the last tip.
        icon.TIPSOnClick();
        Assert.True(icon.Image_TIPS.gameObject.activeSelf);
        Assert.Equal(ExcelDataManager.Instance.mTIPSlistSerialize.DicTIPSlists[21].Content, icon.Text_TIPS.text);
        Assert.Equal(21, PlayerPrefs.GetInt("TextID"));
        // Closing the tip opens the prize, 200 here; taking it adds 200 to the saved money, which
        // starts at 0 in a new game.
        icon.Btn_TIPS.onClick.Invoke();
        Assert.True(icon.Image_Prize.gameObject.activeSelf && !icon.Image_TIPS.gameObject.activeSelf);
        Assert.Equal("200", icon.Xmultiple_Text.text);
        icon.OnPrize();
        Assert.Equal(200, PlayerPrefsManager.GetGarbageData().MMoney);
        Assert.True(timer.IsShow && !icon.Image_Prize.gameObject.activeSelf);
        // The only icon the timer draws (the last child) already marked: the next one wraps to it, and nothing is added.
        icon.Image.enabled = true;
        timer.ShowTip();
        Assert.True(icon.Image.enabled && !timer.IsShow);
        // Unity carries out Destroy only at the end of the frame, so one more step is run to
        // remove the objects before the next test.
        UnityEngine.Object.Destroy(parent.gameObject);
        UnityEngine.Object.Destroy(timer.gameObject);
        EngineLoop.Step();
    }
}
