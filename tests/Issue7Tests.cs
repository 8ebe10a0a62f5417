// Issue 7: the market, levels, the weekly sign-in, daily tasks and settings, played from the example past the tutorial.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using PriroNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Each market, level, sign-in, task and settings test writes a save past the tutorial and plays it
/// through GameHost, then reads the printed UI trees and the saved keys. The last two tests instead
/// call the managers directly against an empty PlayerPrefs file.
/// </summary>
public class Issue7Tests
{
    static readonly string Resources = FindResources();
    /// <summary>
    /// Walks up the parent directories from AppContext.BaseDirectory and returns the first
    /// Assets/Resources folder found, so the tests read the same default town JSON the game ships.
    /// </summary>
    static string FindResources()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) d = d.Parent;
        return Path.Combine(d.FullName, "Assets", "Resources");
    }

    static string Today => DateTime.Now.ToString("yyyy/MM/dd");

    // A save past the tutorial: the default town with this garbage, money and experience, plus other keys.
    static string Save(int[] garbage, int money, int exp, int level, string extra = "")
    {
        // GarbageList holds the four garbage counts by kind index, and the buildings and roads are
        // copied from the default lists under the "list" key.
        var data = new JsonObject
        {
            ["GarbageList"] = new JsonArray(garbage.Select(x => (JsonNode)x).ToArray()),
            ["MMoney"] = money, ["Exp"] = exp, ["Level"] = level,
            ["BuildingPosDatas"] = JsonNode.Parse(File.ReadAllText(Path.Combine(Resources, "DefaultBuildingPosDataList.json")))["list"].DeepClone(),
            ["RoadDatas"] = JsonNode.Parse(File.ReadAllText(Path.Combine(Resources, "DefaultRoadDataList.json")))["list"].DeepClone(),
        };
        var save = GameHost.NewSave();
        // GarbageData is serialized twice: ToJsonString gives JSON text, and
        // JsonSerializer.Serialize turns that text into a quoted string, so the save holds
        // GarbageData as a string value. The extra text is appended inside the outer object, so it
        // must start with a comma, e.g. ",\"ADDDAY\":1".
        File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31,\"GarbageData\":" + JsonSerializer.Serialize(data.ToJsonString()) + extra + "}");
        return save;
    }

    /// <summary>
    /// Every played test first waits, taps BtnStart and waits again, then runs its own commands.
    /// </summary>
    static string Play(string save, params string[] commands) =>
        GameHost.Run(save, new[] { "wait 2", "click BtnStart", "wait 3" }.Concat(commands).ToArray());

    [Fact]
    public void MarketSellsWhatIsHeldRefusesWhatIsNotAndRefreshesWithAnAdWhenFreeOnesAreUsed()
    {
        // F5Num 1 leaves one free refresh. LastLogIn is today, which CheckLastLogIn reads as the
        // same day (0, per the last test).
        var save = Save(new[] { 3, 3, 3, 10 }, 500, 0, 1, ",\"F5Num\":1,\"LastLogIn\":\"" + DateTime.Now.ToString("yyyyMMdd") + "\"");
        int[] held = { 3, 3, 3, 10 };
        int money = 500;
        // Per deal, group 1 is the garbage kind index after "Can", group 2 the amount asked and
        // group 3 the gold paid.
        const string Pattern = "Can(\\d) <[^>]*>\\s+TextNum \"(\\d+)\"\\s+TextGold \"(\\d+)\"";
        // Held(d, times) checks that the held count covers times the amount asked. E.g. 10 held
        // against a deal asking 6 gives Held true and Held(d, 2) false (10 < 12), so LeavesLess is
        // true.
        bool Held(Match d, int times = 1) => held[int.Parse(d.Groups[1].Value)] >= times * int.Parse(d.Groups[2].Value);
        // A sale that leaves less than the deal asks must still show no shortage.
        bool LeavesLess(Match d) => Held(d) && !Held(d, 2);
        string o, sold;
        // One Game session keeps the market open across the refreshes and both sales.
        using (var g = new GameHost.Game(save))
        {
            o = g.Do("wait 2", "click BtnStart", "wait 3", "click BtnMarket", "wait 1", "click BtnExplain", "tree Explain", "click Explain/BtnClose",
                "click BtnF5", "wait 1.5", "tree Deals", "click BtnF5", "wait 1.5", "tree Deals");
            Assert.Contains("市场里有六笔交易", GameHost.After(o, "tree Explain"));
            // The last free refresh plays no ad; the next one does, and its reward draws six deals again.
            Assert.DoesNotContain("PlayRewardAds", o.Split("> click BtnF5")[1]);
            Assert.Contains("PlayRewardAds:YOUR_REWARD_AD_ID", GameHost.After(o, "click BtnF5"));
            // The deals are drawn at random: rewarded refreshes draw again until both kinds of deal show.
            var deals = Regex.Matches(GameHost.After(o, "tree Deals"), Pattern).ToList();
            Assert.Equal(6, deals.Count);
            // Up to ten more refreshes run until one deal leaves less than it asks and another
            // asks more than is held. If neither shows, FindIndex below gives -1 and the indexing
            // fails the test.
            for (int n = 0; n < 10 && !(deals.Any(LeavesLess) && deals.Any(d => !Held(d))); n++)
                deals = Regex.Matches(g.Do("click BtnF5", "wait 1.5", "tree Deals"), Pattern).ToList();
            int s = deals.FindIndex(LeavesLess), r = deals.FindIndex(d => !Held(d));
            held[int.Parse(deals[s].Groups[1].Value)] -= int.Parse(deals[s].Groups[2].Value);
            money += int.Parse(deals[s].Groups[3].Value);
            // BtnSell#n counts from 1, hence s + 1 and r + 1. The first tap is the sale expected
            // to pass, the second the one expected to be refused.
            sold = g.Do("click BtnSell#" + (s + 1), "tree TishiTextLaJi", "wait 0.5", "click BtnSell#" + (r + 1), "tree TishiTextLaJi", "wait 0.5", "tree Deals");
        }
        // Split piece [1] is the output after the first sale and [2] after the second.
        Assert.DoesNotContain("垃圾不足", sold.Split("> click BtnSell#")[1]);
        Assert.Contains("TishiTextLaJi \"垃圾不足\"", sold.Split("> click BtnSell#")[2]);
        // Only the accepted sale marks its deal 已售出.
        Assert.Single(Regex.Matches(GameHost.After(sold, "tree Deals"), "已售出"));
        // The one free refresh is spent, so F5Num is saved as 0.
        Assert.Equal("0", GameHost.Saved(save, "F5Num"));
        Assert.Equal(money, GameHost.Data(save).GetProperty("MMoney").GetInt32());
        Assert.Equal(held, GameHost.Data(save).GetProperty("GarbageList").EnumerateArray().Select(x => x.GetInt32()));
    }

    [Fact]
    public void ANotForSaleDealRefusesATapOnItsButton()
    {
        // From level 2 the code switches on a deal's gray button over its BtnSell; a tap there must not sell.
        var save = Save(new[] { 10, 10, 10, 10 }, 500, 0, 2);
        using var g = new GameHost.Game(save);
        // Splits the tree before each line naming Deal(Clone) or HarmfulDeal(Clone) and keeps only
        // the Deal(Clone) pieces. It returns the 1-based position of the first one holding
        // BtnNotForSale, or 0 when none does (FindIndex -1 plus 1).
        Func<string, int> notForSale = t => Regex.Split(t, @"\n\s*(?=(?:Harmful)?Deal\(Clone\))")
            .Where(d => d.StartsWith("Deal(Clone)")).ToList().FindIndex(d => d.Contains("BtnNotForSale")) + 1;
        var tree = g.Do("wait 2", "click BtnStart", "wait 3", "click BtnMarket", "wait 1", "tree Deals");
        // Each deal draws its button; free refreshes draw again until one shows the gray button.
        for (int n = 0; n < 10 && notForSale(tree) == 0; n++) tree = g.Do("click BtnF5", "wait 1", "tree Deals");
        int k = notForSale(tree);
        Assert.True(k > 0);
        // Money still reads 500 after the tap, so nothing was sold.
        Assert.Contains("TextMoney \"500\"", g.Do("click BtnSell#" + k, "wait 0.5", "tree TextMoney"));
    }

    [Fact]
    public void BuildingRaisesTheLevelThePopupShowsItsUnlocksAndTheLevelPanelTheNext()
    {
        // The save starts at 20 exp on level 1 with money enough to build.
        var save = Save(new[] { 3, 3, 3, 3 }, 5000, 20, 1);
        var o = Play(save, "click BtnFactory", "wait 1", "drag BtnFactory(Clone)#1 31,-14", "wait 1", "click BtnBuildConfirm", "wait 1",
            "tree GrowImage(Clone)", "click Grow/BtnClose", "tree UIMgr/Level3", "click BtnLevel", "wait 1", "tree LevelPanel(Clone)");
        var popup = GameHost.After(o, "tree GrowImage(Clone)");
        Assert.Contains("TextLevel \"2\"", popup);
        Assert.Contains("Text \"纸浆板\"", popup);
        Assert.Contains("Text \"学校\"", popup);
        Assert.DoesNotContain("GrowImage(Clone)", GameHost.After(o, "tree UIMgr/Level3"));
        var panel = GameHost.After(o, "tree LevelPanel(Clone)");
        Assert.Contains("TextLevel \"2\"", panel);
        Assert.Contains("TextExp \"45\"", panel);
        Assert.Contains("TextScope \"75\"", panel);
        Assert.Contains("Text \"塑料再生厂\"", panel);
        Assert.Equal(2, GameHost.Data(save).GetProperty("Level").GetInt32());
        // From the 20 exp saved at the start, the 45 here means the factory build added 25.
        Assert.Equal(45, GameHost.Data(save).GetProperty("Exp").GetInt32());
    }

    [Fact]
    public void SignInPaysTodayOnceEvenAfterReopeningThenTheAccumulatedPrizeAndBothStayTaken()
    {
        // day maps DayOfWeek to 1..7 with Sunday as 7. other = day % 7 + 1 is the next day,
        // wrapping 7 to 1 (Sunday 7 gives 1, Wednesday 3 gives 4), so it never equals day.
        int day = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek, other = day % 7 + 1;
        var save = Save(new[] { 3, 3, 3, 3 }, 500, 0, 1, ",\"ADDDAY\":1");
        // The panel is opened, closed and opened again before the taps; then the wrong day, today
        // and AddDay are tapped in that order.
        var o = Play(save, "click BtnSetUp", "click BtnEveryday", "wait 1", "click EverydayPanel(Clone)/BtnClose", "click BtnEveryday", "wait 1",
            "click Day" + other, "click Day" + day, "wait 1.5", "click AddDay", "wait 1.5", "tree EverydayPanel(Clone)");
        // Only today's button takes a tap: another day's does nothing.
        Assert.Contains("Day" + day + " <DayBg> [button disabled]", GameHost.After(o, "tree EverydayPanel(Clone)"));
        // The newline right after "[button]" checks that the other day's button ends plain and
        // enabled.
        Assert.Contains("Day" + other + " <DayBg> [button]\n", GameHost.After(o, "tree EverydayPanel(Clone)"));
        // ADDDAY goes from the saved 1 to 2 after today's sign-in.
        Assert.Equal("2", GameHost.Saved(save, "ADDDAY"));
        Assert.Equal("1", GameHost.Saved(save, "TODAY" + day));
        Assert.Equal("1", GameHost.Saved(save, "BigPrize"));
        // Money starts at 500, so at least 200 was paid across today's prize and the accumulated
        // prize.
        Assert.True(GameHost.Data(save).GetProperty("MMoney").GetInt32() >= 700);

        // A second run on the same save checks that both prizes stay taken after restarting.
        var again = GameHost.After(Play(save, "click BtnSetUp", "click BtnEveryday", "wait 1", "tree EverydayPanel(Clone)"), "tree EverydayPanel(Clone)");
        Assert.Contains("Day" + day + " <DayBg> [button disabled]", again);
        Assert.Contains("AddDay <AddDayBg> [button disabled]", again);
        Assert.Contains("TextDayNum \"2\"", again);
    }

    [Fact]
    public void AWatchedAdFinishesTheTasksAndTheirRewardsFlyToMoneyAndWarehouse()
    {
        var save = Save(new[] { 3, 3, 3, 3 }, 500, 0, 1, ",\"" + Today + "EverydayStrLookCount\":7");
        var o = Play(save, "click BtnTask", "wait 1", "tree Task(Clone)#4", "click Btn#1", "wait 1", "tree Grid",
            "click Btn#1", "click Btn#2", "click Btn#2", "wait 1.5", "tree Grid", "tree ImageMoney", "tree BtnWarehouse", "where BtnTask");
        Assert.Contains("TextCondition \"7/8\"", GameHost.After(o, "tree Task(Clone)#4"));
        var done = o.Substring(o.IndexOf("> tree Grid"));
        // Counts 领取 from the first Grid tree up to the next click: four tasks are ready to claim
        // after the ad.
        Assert.Equal(4, Regex.Matches(done.Substring(0, done.IndexOf("> click")), "领取").Count);
        var claimed = GameHost.After(o, "tree Grid");
        Assert.Equal(2, Regex.Matches(claimed, "已完成").Count);
        // 500 at the start plus 100 and 220 from the two claimed tasks gives 820.
        Assert.Contains("TextMoney \"" + (500 + 100 + 220) + "\"", GameHost.After(o, "tree ImageMoney"));
        Assert.Contains("TextGarbageNum \"22\"", GameHost.After(o, "tree BtnWarehouse"));
        Assert.Equal("2", GameHost.Saved(save, Today + "EverydayStr2"));
        Assert.Equal("8", GameHost.Saved(save, Today + "EverydayStrLookCount"));
        // All done, the bounce stops with the button at local zero: its holder's origin, where it shows.
        Assert.Contains("BtnTask position (1000, 1580, 0)", GameHost.After(o, "where BtnTask"));
    }

    [Fact]
    public void SettingsMuteShowThePagesOpenTheSignInAndExit()
    {
        var o = Play(Save(new[] { 3, 3, 3, 3 }, 0, 0, 1), "click BtnSetUp", "click BtnYinYue", "click BtnYinXiao", "tree SetPanel(Clone)",
            "click BtnJieShao", "tree JieShao", "click JieShao/BtnClose", "click BtnUser", "tree UserPage", "click UserPage/BtnClose",
            "click BtnPrivacy", "tree PrivacyPage", "click PrivacyPage/BtnClose", "click BtnYinYue", "tree SetPanel(Clone)",
            "click BtnEveryday", "wait 1", "tree UIMgr/Level3", "click EverydayPanel(Clone)/BtnClose", "click BtnExit", "tree");
        var muted = o.Substring(o.IndexOf("> tree SetPanel(Clone)"));
        Assert.Contains("BtnYinYue <Guan>", muted);
        Assert.Contains("BtnYinXiao <Guan>", muted);
        Assert.Contains("小镇的垃圾越堆越多", GameHost.After(o, "tree JieShao"));
        Assert.Contains("本协议是由您", GameHost.After(o, "tree UserPage"));
        Assert.Contains("尊重并保护所有使用服务用户的个人隐私权", GameHost.After(o, "tree PrivacyPage"));
        var back = GameHost.After(o, "tree SetPanel(Clone)");
        Assert.Contains("BtnYinYue <Kai>", back);
        Assert.DoesNotContain("UserPage", back);
        Assert.Contains("EverydayPanel(Clone)", GameHost.After(o, "tree UIMgr/Level3"));
        Assert.Contains("Application.Quit", GameHost.After(o, "click BtnExit"));
        Assert.DoesNotContain("> tree\n", o);
    }

    [Fact]
    public void AdsCountOnlyForTheTaskIdAndMoveEachTaskWhoseConditionIsMet()
    {
        // A new temp file per test gives PlayerPrefs no keys from earlier runs.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        // Two ad-watching tasks needing one and two ads. The same list goes to both
        // ExcelDataManager and the task manager.
        var tasks = ScriptableObject.CreateInstance<EverydayTaskDataSerialize>();
        tasks.mEverydayTaskDatas.Add(new EverydayTaskData { Id = 1, TaskType = 0, Condition = 1 });
        tasks.mEverydayTaskDatas.Add(new EverydayTaskData { Id = 2, TaskType = 0, Condition = 2 });
        ExcelDataManager.Instance.mEverydayTaskDataSerialize = tasks;
        var manager = EverydayTaskManager.Instance;
        manager.mEverydayTaskDataSerialize = tasks;
        manager.LookCount = 0;

        // An ad ID other than AddTask1RewardID leaves LookCount at 0.
        manager.OnRewarded("YOUR_REWARD_AD_ID");
        Assert.Equal(0, manager.LookCount);
        // One counted ad meets task 1 (condition 1) but not task 2 (condition 2).
        manager.OnRewarded(AdsManager.AddTask1RewardID);
        Assert.Equal(TaskState.Receive, manager.GetTaskData(1).mState);
        Assert.Equal(TaskState.GOTO, manager.GetTaskData(2).mState);
        Assert.False(manager.CheckFinishAllTask());
        manager.OnRewarded(AdsManager.AddTask1RewardID);
        Assert.True(manager.CheckFinishAllTask());
        // The count and each task state are stored under today's date plus EverydayStr, with
        // "LookCount" or the task Id appended.
        Assert.Equal(2, PlayerPrefsManager.GetInt(Today + EverydayTaskManager.EverydayStr + "LookCount", 0));
        Assert.Equal((int)TaskState.Receive, PlayerPrefsManager.GetInt(Today + EverydayTaskManager.EverydayStr + "2", 0));
    }

    [Fact]
    public void CheckLastLogInTellsANewDayFromTheSameDayAndALongerGap()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        var go = new GameObject("GameManager");
        // The object is inactive, so AddComponent runs no Awake on the manager.
        go.SetActive(false);
        var manager = go.AddComponent<GameManager>();
        // With no LastLogIn stored, the result is -1.
        Assert.Equal(-1, manager.CheckLastLogIn());
        // Same day gives 0, yesterday 1, and three days back -1.
        foreach (var (daysAgo, expected) in new[] { (0, 0), (1, 1), (3, -1) })
        {
            PlayerPrefs.SetString("LastLogIn", DateTime.Now.AddDays(-daysAgo).ToString("yyyyMMdd"));
            Assert.Equal(expected, manager.CheckLastLogIn());
        }
    }
}
