// Jobs 1 and 2: boot with the download, then the login scene, played through the host example.
using Xunit;

/// <summary>
/// Each test starts the host example as its own process through GameHost.Run and checks only what
/// it printed, so the assertions search the log and the scene trees that the tree commands dump.
/// </summary>
public class Issue3StartTests
{
    [Fact]
    public void BootDownloadsWithProgressThenOpensLogin()
    {
        var output = GameHost.Run(GameHost.NewSave(), "wait 3", "tree");
        Assert.Contains("正在下载资源：", output);
        Assert.Contains("game load success", output);
        Assert.Contains("[Scene] load Assets/Scenes/LoginScene.unity", output);
        // Only the text from the last tree command onward is searched, so BtnStart has to be in
        // the tree printed after the wait, not anywhere earlier in the log.
        Assert.Contains("BtnStart", output.Substring(output.LastIndexOf("> tree")));
    }

    [Fact]
    public void LoginNeedsAgreementThenStartsMainAndKeepsTheSave()
    {
        var save = GameHost.NewSave();
        // Tapping BtnStart before AgreeToggle is what puts the warning into TextContent; the
        // second tap, after agreeing and four seconds of waiting, reaches the main scene.
        var output = GameHost.Run(save, "wait 3",
            "click BtnCertification", "tree CertificationPage", "click BtnCertificationClose",
            "click BtnStart", "tree TextContent",
            "click AgreeToggle", "click BtnStart", "wait 4", "tree");
        Assert.Contains("> tree CertificationPage\nCertificationPage", output);
        Assert.Contains("TextContent \"请先同意用户服务和隐私政策！\"", output);
        var main = output.Substring(output.LastIndexOf("> tree"));
        Assert.Contains("MainUI(Clone)", main);
        Assert.Contains("GameOneView(Clone)", main);
        Assert.Contains("Building09_0(Clone)", main);
        Assert.Contains("zhixiandao(Clone)", main);
        Assert.Contains("欢迎来到小镇", main);
        Assert.DoesNotContain("BtnStart", main);
        Assert.Equal("1", GameHost.Saved(save, "Toggle_Agreement"));
        Assert.Contains("\"BuildingPosDatas\":[{", GameHost.Saved(save, "GarbageData"));

        // The same save is run a second time: the toggle must come back on, and BtnStart must work
        // without tapping the toggle again.
        var again = GameHost.Run(save, "wait 3", "tree AgreeToggle", "click BtnStart", "wait 4", "tree MainUI(Clone)");
        Assert.Contains("AgreeToggle <CheckBox> [on]", again);
        Assert.Contains("BtnTask", again.Substring(again.LastIndexOf("> tree")));
    }

    [Fact]
    public void ASaveWithNoBuildingsStillEndsTheLoading()
    {
        // The default roads, money, and no building.
        var roads = System.IO.File.ReadAllText(System.IO.Path.Combine(GameHost.ResourcesRoot(), "DefaultRoadDataList.json")).Replace("{\"list\"", "{\"MMoney\":5000,\"RoadDatas\"");
        var save = GameHost.NewSave();
        // GarbageData is kept in the save as a JSON string, not as an object, so the text is
        // serialized once more to quote it.
        System.IO.File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31,\"GarbageData\":" + System.Text.Json.JsonSerializer.Serialize(roads) + "}");
        var output = GameHost.Run(save, "wait 2", "click BtnStart", "wait 3", "tree LoginView(Clone)",
            "click BtnFactory", "wait 2", "drag BtnFactory(Clone)#1 31,-12", "click BtnBuildConfirm", "wait 3", "tree BuildingParent");
        Assert.DoesNotContain("BtnStart", GameHost.Between(output, "tree LoginView(Clone)"));
        // A first building can be placed.
        Assert.Contains("Building01_0(Clone)", GameHost.Between(output, "tree BuildingParent"));
    }
}
