// Issue 9, job 3: the tutorial, played from the example as a new player would, from the first talk on.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class Issue9TutorialTests
{
    static void Step(string save, int step, string talk, string text)
    {
        Assert.Contains("Text \"" + text + "\"", talk);
        Assert.Equal(step.ToString(), GameHost.Saved(save, "CurrentGuideStep"));
    }

    static readonly string[] Cans = { "SortCanKeHui", "SortCanChuYu", "SortCanYouHai", "SortCanQiTa" };

    [Fact]
    public void TutorialPlaysFromTheFirstTalkToItsEndAndResumesAfterARestart()
    {
        var save = GameHost.NewSave();
        using (var g = new GameHost.Game(save))
        {
            var talk = g.Do("wait 3", "click AgreeToggle", "click BtnStart", "wait 4", "tree Level3");
            Assert.Contains("欢迎来到小镇！", talk);
            Assert.Contains("BtnIntroduction", talk);
            talk = g.Do("click BtnIntroduction", "tree Level3");
            Step(save, 2, talk, "请选择你的角色。");
            Assert.Contains("BtnWoman", talk);
            talk = g.Do("click BtnMan", "tree Level3");
            Step(save, 3, talk, "我是新来的小镇长，请多指教！");
            Assert.Contains("TalkMan", talk);
            Assert.Contains("\"isMan\":true", GameHost.Saved(save, "GarbageData"));
            Step(save, 4, g.Do("click TalkMask", "tree Level3"), "小镇里到处都是垃圾，居民们很苦恼。");
            Step(save, 5, g.Do("click TalkMask", "tree Level3"), "垃圾分为可回收物、厨余垃圾、有害垃圾和其他垃圾四类。");
            Step(save, 6, g.Do("click TalkMask", "tree Level3"), "原来如此，那就从捡路边的垃圾开始吧！");
            talk = g.Do("click TalkMask", "wait 2", "tree Level3");
            Step(save, 7, talk, "把路边的垃圾拖到正确的垃圾桶里。");
            Assert.Contains("Hand <Hand>", talk);
            Assert.Contains("BtnWarehouse", g.Do("tree MainUI(Clone)"));

            // 7: the guide's bottle, the last litter item, onto the recyclables bin.
            int bottle = Regex.Matches(g.Do("tree 3dgarbageparent"), @"KeHui\(Clone\)").Count;
            talk = g.Do($"drag 3dgarbageparent/KeHui(Clone)#{bottle} CanKeHui", "wait 2", "tree Level3");
            Step(save, 8, talk, "道路上堆了很多垃圾，点击垃圾堆开始分拣。");

            // 8 and 9: the first pile's icon (the mountain's comes first), then each item on its own bin.
            talk = g.Do("click GarbageDumpIcon(Clone)#2", "wait 3", "tree Level3");
            Step(save, 9, talk, "把每件垃圾拖进对应的垃圾桶。");
            var items = Regex.Matches(g.Do("tree GarbageSortPanel(Clone)/Items"), @"SortItem\(Clone\) <Garbage(\d+)");
            Assert.Equal(12, items.Count);
            g.Do(items.Select((m, i) => $"drag Pos{i}/SortItem(Clone) {Cans[(int.Parse(m.Groups[1].Value) - 1) / 14]}").ToArray());
            Step(save, 10, g.Do("wait 2", "tree Level3"), "分拣完成！点击收集垃圾和金币。");
            Assert.Equal("21", GameHost.Saved(save, "Clean_Num")); // the meter's default 20, plus this pile

            // 10 to 13: the pickups, the warehouse, the market and its first deal.
            int pickups = Regex.Matches(g.Do("tree BtnGarbageParent"), @"BtnAddGarbage\(Clone\)").Count;
            g.Do(Enumerable.Range(1, pickups).Reverse().Select(i => $"click BtnAddGarbage(Clone)#{i}").ToArray());
            talk = g.Do("click BtnAddMoneyItem(Clone)", "wait 3", "tree Level3");
            Step(save, 11, talk, "收集的垃圾都放在仓库里，点击仓库看看吧。");
            talk = g.Do("click BtnWarehouse", "wait 3", "tree Level3");
            Step(save, 12, talk, "去市场把垃圾卖给其他小镇吧。");
            Assert.Contains("BtnMarket", g.Do("tree LeftDown"));
            talk = g.Do("click BtnMarket", "wait 2", "tree Level3");
            Step(save, 13, talk, "点击出售，把垃圾卖掉换成金币。");
            var money = int.Parse(Regex.Match(g.Do("tree ImageMoney"), "TextMoney \"(\\d+)\"").Groups[1].Value);
            Step(save, 14, g.Do("click BtnSell", "wait 1", "tree Level3"), "干得好！卖垃圾可以获得金币。");
            Step(save, 15, g.Do("click TalkMask", "tree Level3"), "有了金币就可以建设小镇了！");

            // 16: the chest pays InitMoney, then 17 shows the build buttons.
            talk = g.Do("click TalkMask", "wait 3", "tree Level3");
            Step(save, 16, talk, "这是送给你的建设资金，点击宝箱领取吧！");
            Assert.Contains("BtnChest", talk);
            talk = g.Do("click BtnChest", "wait 3", "tree Level3");
            Step(save, 17, talk, "点击工厂按钮，建造一座工厂。");
            Assert.Contains($"TextMoney \"{money + 1000}\"", g.Do("tree ImageMoney"));
            Assert.Contains("BtnFactory <Factory>", g.Do("tree LeftDown"));

            // 18: the paper mill's card dragged to the far end of the guide's building area (x 31, z -17 to -11), clear of
            // the litter in front of the houses, and confirmed; the tutorial goes on at 21.
            talk = g.Do("click BtnFactory", "wait 2", "tree Level3");
            Step(save, 18, talk, "把纸品回收厂拖到空地上，再点击确认建造。");
            talk = g.Do("drag BtnFactory(Clone)#1 31,-12", "wait 1", "click BtnBuildConfirm", "wait 3", "tree Level3");
            Step(save, 21, talk, "工厂建好了！点击图标学习垃圾处理流程。");
        }

        // The step is saved: a restart shows it again with its hand, and the tutorial goes on from there to its end.
        using (var g = new GameHost.Game(save))
        {
            var talk = g.Do("wait 3", "click BtnStart", "wait 4", "tree Level3");
            Step(save, 21, talk, "工厂建好了！点击图标学习垃圾处理流程。");
            Assert.Contains("Hand <Hand>", talk);

            // 21 to 24: the new factory's (the 13th building's) video, then a product on a seat, collected when done.
            Step(save, 22, g.Do("click BuildingIcon12", "wait 3", "tree Level3"), "点击工厂，开始生产产品。");
            talk = g.Do("click Building01_0(Clone)", "wait 3", "tree Level3");
            Step(save, 23, talk, "把产品拖到空的生产位上，用垃圾原料进行生产。");
            Assert.Contains("Hand <Hand>", talk);
            talk = g.Do("drag ProductItem(Clone)#1 GeneraSeat(Clone)0", "wait 11", "tree Level3");
            Step(save, 24, talk, "产品生产好了，点击收取金币！");
            Step(save, 25, g.Do("click BtnAddProductItem(Clone)", "wait 2", "tree Level3"), "工厂可以升级，升级后生产的产品更值钱。");

            // 26 to 28: the upgrade icon, then the coin dropped on the factory.
            talk = g.Do("click TalkMask", "wait 3", "tree Level3");
            Step(save, 26, talk, "点击建筑上的升级图标。");
            Assert.Contains("Hand <Hand>", talk);
            Step(save, 27, g.Do("click BuildingIcon12", "wait 3", "tree Level3"), "把金币拖到建筑上完成升级。");
            Step(save, 28, g.Do("drag CostMoneyItem Building01_0(Clone)", "wait 6", "tree Level3"), "升级成功！小镇越来越漂亮了。");

            // 29 shows the cleanliness button, 30 opens the daily tasks, and the last tap ends the tutorial.
            Step(save, 29, g.Do("click TalkMask", "tree Level3"), "这是小镇的清洁度，保持整洁居民会更开心。");
            Assert.Contains("BtnClean <Cleanliness> [button]\n    TextCleanNum \"21\"", g.Do("tree MainUI(Clone)"));
            Step(save, 30, g.Do("click TalkMask", "wait 1", "tree Level3"), "每天完成任务还能领取奖励哦！");
            Assert.Contains("EverydayTask(Clone)", g.Do("tree Level2"));
            var end = g.Do("click TalkMask", "wait 1", "tree Level3");
            Assert.Equal("31", GameHost.Saved(save, "CurrentGuideStep"));
            Assert.DoesNotContain("Text \"", end);
        }
    }
}
