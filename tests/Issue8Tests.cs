// Issue 8: the other ad providers and SDK demos, analytics, the real-name check and minors' play time, the scene helpers (jobs 28-31),
// attached and called as the editor and the system do, through the example's add, call, type, pause, resume and where.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vivo;
using Xunit;
using Object = UnityEngine.Object;

// The example's login scene in this process on a fresh save; what it printed is in Output.
// Dispose destroys every object the test made and clears the singletons it set.
sealed class LoginScene : IDisposable
{
    readonly HashSet<Object> before = new HashSet<Object>(Object.FindObjectsOfType<Transform>().Select(t => t.gameObject));
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public string Output => output.ToString();
    // The ids the game's OnRewarded listeners received.
    public readonly List<string> Rewarded = new List<string>();
    readonly Action<object> rewarded;

    public LoginScene()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", GameHost.NewSave());
        // Tables and resource caches of earlier tests in this process are not this scene's.
        typeof(ExcelDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(ResourceMgr).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Console.SetOut(output);
        SceneBuilders.RegisterAll();
        SceneManager.LoadNow("Assets/Scenes/LoginScene.unity", LoadSceneMode.Single);
        EventManager.AddListener(EventType.OnRewarded, rewarded = o => Rewarded.Add((string)o));
        Step();
    }

    public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) EngineLoop.Step(); }

    public void Dispose()
    {
        foreach (var go in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.transform.parent == null && !before.Contains(g)).ToList())
            Object.DestroyImmediate(go);
        EventManager.RemoveListener(EventType.OnRewarded, rewarded);
        UIMgr.Instance = null;
        AudioManager.Instance = null;
        GameManager.Instance = null;
        Console.SetOut(console);
    }
}

// The ID-card service stand-in, started as its own process and set as the https_proxy of this process and the games it starts,
// with its certificate authority as their SSL_CERT_FILE.
static class IdCardService
{
    static Process process;
    public static void Start()
    {
        if (process != null) return;
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent;
        var dll = Path.Combine(root.FullName, "stubs", "IdCardService", "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "IdCardService.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
        Environment.SetEnvironmentVariable("https_proxy", process.StandardOutput.ReadLine());
        Environment.SetEnvironmentVariable("SSL_CERT_FILE", process.StandardOutput.ReadLine());
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { process.StandardInput.Close(); process.WaitForExit(5000); };
    }
}

public class Issue8Tests
{
    // An 18-digit number born on the given day with its check digit; an odd sequence digit is a man.
    static string IdNumber(DateTime birthday, int sequence = 123)
    {
        string body = "110105" + birthday.ToString("yyyyMMdd") + sequence.ToString("D3");
        int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        return body + "10X98765432"[weights.Select((w, i) => w * (body[i] - '0')).Sum() % 11];
    }

    // The login screen with the real-name view attached, then these commands.
    static string Identity(string save, params string[] commands) =>
        GameHost.Run(save, new[] { "wait 3", "add UIMgr/Identity UserIdentityView noticePanel=@UIMgr/NoticePanel" }.Concat(commands).ToArray());

    static string[] Confirm(string name, string number) => new[] { "type InputFieldName " + name, "type InputFieldCode " + number, "click BtnConfig", "wait 0.2" };

    // The town past the tutorial, then these commands.
    static string Town(params string[] commands)
    {
        var save = GameHost.NewSave();
        File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31}");
        return GameHost.Run(save, new[] { "wait 3", "click BtnStart", "wait 4" }.Concat(commands).ToArray());
    }

    // Job 28: each other provider's reward reaches the game's OnRewarded listeners.
    [Fact]
    public void EachOtherAdProviderPaysItsRewardToTheGame()
    {
        using var scene = new LoginScene();
        var got = scene.Rewarded;
        IAds unity = new UnityAds();
        unity.Init();
        LoginScene.Step(2);
        unity.PlayRewardAds("rewardedVideo");
        LoginScene.Step(2);
        foreach (var result in new[] { UnityEngine.Advertisements.ShowResult.Skipped, UnityEngine.Advertisements.ShowResult.Failed })
            ((UnityEngine.Advertisements.IUnityAdsListener)unity).OnUnityAdsDidFinish("rewardedVideo", result);
        Assert.Empty(got);
        unity.PlayRewardAds("rewardedVideo");
        LoginScene.Step(3);
        new VivoAds().PlayRewardAds("vivo-reward");
        LoginScene.Step(6);
        new NoAds().PlayRewardAds("no-ads");
        Assert.Equal(new[] { "rewardedVideo", "vivo-reward", "no-ads" }, got);
        Assert.Contains("OnUnityAdsDidFinish rewardedVideo Finished", scene.Output);
        Assert.Contains("[Vivo] showAd vivo-reward", scene.Output);
    }

    // Vivo's plain ad pays when closed and closes the loading screen; an empty position fails without paying.
    [Fact]
    public void VivoInterstitialPaysOnCloseAndAFailedLoadPaysNothing()
    {
        using var scene = new LoginScene();
        IAds vivo = new VivoAds();
        UIMgr.Instance.ShowLoading();
        vivo.PlayAds("vivo-plain");
        LoginScene.Step(7);
        Assert.False(UIMgr.Instance.LoadingGO.activeSelf);
        Assert.Equal(new[] { "vivo-plain" }, scene.Rewarded);
        UIMgr.Instance.ShowLoading();
        vivo.PlayRewardAds("");
        LoginScene.Step(3);
        Assert.False(UIMgr.Instance.LoadingGO.activeSelf);
        Assert.Equal(new[] { "vivo-plain" }, scene.Rewarded);
        Assert.Contains("OnErrorposId is empty", scene.Output);
    }

    // The Tencent demos and the toast demo, called as their buttons would: show refuses until loaded; banner view added and removed.
    [Fact]
    public void SdkDemosLoadThenShowAndTheBannerViewComesAndGoes()
    {
        var o = GameHost.Run(GameHost.NewSave(), new[] { "wait 3", "add Demos Intersititial", "call Demos Intersititial.ShowNoVideoAd" }
            .Concat(new[] { "NoVideoAd", "VideoAd", "FullScreenVideoAd" }.SelectMany(kind => new[] { "call Demos Intersititial.Load" + kind, "wait 0.1", "call Demos Intersititial.Show" + kind, "wait 0.5" }))
            .Concat(new[] { "add Demos BannerExample", "call Demos BannerExample.LoadAndShowBanner", "wait 0.1", "call Demos BannerExample.CloseBannerAdView", "add Demos ToastExample", "call Demos ToastExample.Toast" }).ToArray());
        Assert.Contains("> call Demos Intersititial.ShowNoVideoAd\n[Toast] 等待广告加载完成", o);
        var interstitials = o.Substring(0, o.IndexOf("> add Demos BannerExample"));
        Assert.Equal((3, 3, 3), (interstitials.Split("[Toast] OnAdLoaded").Length - 1, interstitials.Split("[Toast] OnAdShown").Length - 1, interstitials.Split("[Toast] OnAdClosed").Length - 1));
        Assert.Contains("[Toast] OnVideoCompleted", interstitials);
        Assert.Contains("[Toast] OnAdExposured", GameHost.Between(o, "call Demos BannerExample.LoadAndShowBanner"));
        Assert.Contains("[GDT] showAdView android.widget.FrameLayout (1 on screen)", o);
        Assert.Contains("[GDT] removeAdView android.widget.FrameLayout (0 on screen)", GameHost.Between(o, "call Demos BannerExample.CloseBannerAdView"));
        Assert.Contains("[Toast] This is a Toast", GameHost.Between(o, "call Demos ToastExample.Toast"));
    }

    // Job 29: the game's analytics events print as the player starts a game, the app's pause and resume are reported, and quitting reports the kill.
    [Fact]
    public void AnalyticsEventsPrintAsThePlayerStartsPausesAndQuits()
    {
        var o = GameHost.Run(GameHost.NewSave(), "wait 3", "click AgreeToggle", "click BtnStart", "wait 2", "pause", "resume");
        var at = new[] { "[Umeng] event OpenGame", "[Umeng] start appKey=YOUR_UMENG_APP_KEY channel=umeng", "[Umeng] event StartGame",
            "> pause\n[Umeng] pause", "> resume\n[Umeng] resume", "[Umeng] kill process" }.Select(line => o.IndexOf(line)).ToArray();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
    }

    [Fact]
    public void JsonParsesForReal()
    {
        var node = Umeng.JSON.Parse("""{"user":{"name":"小明","age":12,"vip":true},"tags":["a","b"],"none":null}""");
        Assert.Equal("小明", node["user"]["name"].Value);
        Assert.Equal(12, node["user"]["age"].AsInt);
        Assert.True(node["user"]["vip"].AsBool);
        Assert.Equal(2, node["tags"].Count);
        Assert.Equal("b", (string)node["tags"][1]);
        Assert.True(node["none"] == null && node["missing"] == null);
        Assert.Throws<FormatException>(() => Umeng.JSON.Parse("{\"a\":}"));
    }

    // Job 30: an adult's real name and number pass the service; the answer is kept and the start shown.
    [Fact]
    public void RealNameCheckPassesAnAdultAgainstTheService()
    {
        IdCardService.Start();
        var save = GameHost.NewSave();
        var birthday = DateTime.Today.AddYears(-30).AddDays(-1);
        var o = Identity(save, new[] { "tree UIMgr/Identity" }.Concat(Confirm("张三", IdNumber(birthday))).Concat(new[] { "tree UIMgr/Identity" }).ToArray());
        Assert.Contains("IDConfigPanel", GameHost.Between(o.Substring(0, o.IndexOf("> type")), "tree UIMgr/Identity"));
        var passed = GameHost.Between(o, "tree UIMgr/Identity");
        Assert.DoesNotContain("IDConfigPanel", passed);
        Assert.Contains("BtnStartGame", passed);
        var saved = JsonUtility.FromJson<UserIDDataRespone>(GameHost.Saved(save, "UserIDDataRespone"));
        Assert.Equal((birthday.ToString("yyyy-MM-dd"), "男", "张三"), (saved.result.IdCardInfor.birthday, saved.result.IdCardInfor.sex, saved.result.realname));
    }

    // Numbers the game or the service refuse, a 15-digit number, and the view's editor-only test names, checked as any name.
    [Fact]
    public void WrongNumbersAreRefusedAndTheTestNamesGetNoPass()
    {
        IdCardService.Start();
        var mgr = UserIdentityMgr.Instacne;
        Assert.True(mgr.CheckIDCard("110105900101123") && mgr.CheckIDCard(IdNumber(new DateTime(1990, 1, 1))));
        Assert.False(mgr.CheckIDCard("11010519900101123"));
        var good = IdNumber(new DateTime(1990, 1, 1));
        var save = GameHost.NewSave();
        var o = Identity(save, Confirm("张三", "11010519900101123").Append("tree TextContent")
            .Concat(Confirm("张三", good.Substring(0, 17) + (good[17] == '0' ? '1' : '0'))).Append("tree UIMgr/TextContent")
            .Concat(Confirm("成年", "")).Append("tree UIMgr/Identity").ToArray());
        Assert.Contains("TextContent \"请输入正确格式的身份证号码\"", GameHost.Between(o, "tree TextContent"));
        Assert.DoesNotContain("Content-Type", o.Substring(0, o.IndexOf("> tree TextContent")));
        Assert.Contains("TextContent \"检测未通过！ 请输入正确格式的身份证号码\"", GameHost.Between(o, "tree UIMgr/TextContent"));
        Assert.Contains("IDConfigPanel", GameHost.Between(o, "tree UIMgr/Identity"));
        Assert.Equal("", GameHost.Saved(save, "UserIDDataRespone"));

        Identity(save = GameHost.NewSave(), Confirm("李四", "110105900101124"));
        Assert.Contains("\"sex\":\"女\"", GameHost.Saved(save, "UserIDDataRespone"));
    }

    // With the service out of reach the confirm leaves the form up, without an error.
    [Fact]
    public void AnUnreachableServiceLeavesTheFormUp()
    {
        var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        string proxy = Environment.GetEnvironmentVariable("https_proxy"), save = GameHost.NewSave(), o;
        try
        {
            Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + ((System.Net.IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
            o = Identity(save, Confirm("张三", IdNumber(new DateTime(1990, 1, 1))).Append("tree UIMgr/Identity").ToArray());
        }
        finally { Environment.SetEnvironmentVariable("https_proxy", proxy); }
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("IDConfigPanel", GameHost.Between(o, "tree UIMgr/Identity"));
        Assert.Equal("", GameHost.Saved(save, "UserIDDataRespone"));
    }

    // A minor: the 90-minute limit counts the day's play, shows the notice and logs out; at night the 22:00-08:00 notice.
    [Fact]
    public void MinorsPlayTimeIsLimitedByDayTotalAndByNight()
    {
        IdCardService.Start();
        string tz = Environment.GetEnvironmentVariable("TZ");
        try
        {
            foreach (var night in new[] { false, true })
            {
                // A time zone where the local hour is 12 or 23 now.
                int offset = ((night ? 23 : 12) - DateTime.UtcNow.Hour + 24) % 24;
                if (offset > 14) offset -= 24;
                Environment.SetEnvironmentVariable("TZ", offset == 0 ? "Etc/GMT" : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
                TimeZoneInfo.ClearCachedData();
                var save = GameHost.NewSave();
                var key = DateTime.Now.ToString("yyyy/MM/dd") + "OnlineTime";
                File.WriteAllText(save, "{\"" + key + "\":5399.5}");
                var o = Identity(save, Confirm("李四", IdNumber(DateTime.Today.AddYears(-10))).Concat(new[] { "wait 1.5", "tree UIMgr/Identity", "tree UIMgr/NoticePanel", "click UIMgr/NoticePanel/BtnConfig", "tree UIMgr" }).ToArray());
                var text = night ? "未成年人在22时至次日8时禁止进入游戏" : "游戏时长不足,请退出游戏";
                Assert.DoesNotContain("BtnStartGame", GameHost.Between(o, "tree UIMgr/Identity"));
                Assert.Contains("TextContent \"" + text + "\"", GameHost.Between(o, "tree UIMgr/NoticePanel"));
                Assert.Equal(night, float.Parse(GameHost.Saved(save, key), System.Globalization.CultureInfo.InvariantCulture) == 5399.5f);
                // The day's notice quits the game; the night's only closes.
                Assert.Equal(night, o.Contains("> tree UIMgr\n"));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }

    // Job 31: the helpers that move, spin, fade and expire, each attached to an object of its own.
    [Fact]
    public void SceneHelpersMoveSpinFadeAndExpire()
    {
        var o = Town("add Cloud CloudMove", "add FarCloud Transform position=0,0,69.99", "add FarCloud CloudMove", "add Spin rotation", "add Rot ImageRotater",
            "add Shine MeshRenderer", "add Shine ColorShine", "add Expiring AutoDestory DestoryTime=1", "wait 0.2", "where Shine", "wait 0.8",
            "where Cloud", "where FarCloud", "where Spin", "where Rot/imgrotater", "wait 0.5", "tree Expiring");
        float Value(string command, string what, int i) =>
            float.Parse(GameHost.Between(o, command).Split(what + " ")[1].Split(')')[0].Split('(')[1].Split(", ")[i], System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(Value("where Shine", "colour", 3), 0.21f, 0.69f);
        Assert.InRange(Value("where Cloud", "position", 2), 1.9f, 8f);
        Assert.InRange(Value("where FarCloud", "position", 2), -50f, -43f);
        Assert.InRange(Value("where Spin", "rotation", 2), 90f, 200f);
        Assert.InRange(Value("where Rot/imgrotater", "rotation", 2), 50f, 110f);
        Assert.Contains("error: no active object Expiring", GameHost.Between(o, "tree Expiring"));
    }

    // The pointer helpers: a 3D object dragged on its layer, a UI element dragged inside its bounds, a drag that holds the camera,
    // the hole that lets taps through.
    [Fact]
    public void PointerHelpersDragWithinBoundsHoldTheCameraAndLetTapsThroughTheHole()
    {
        var o = GameHost.Run(GameHost.NewSave(), "wait 3", "add Main Camera Transform position=0,10,-10 eulerAngles=45,0,0", "add Main Camera Camera",
            "add Cube BoxCollider", "add Dropper Drop canDrag=1", "drag Cube 3,0", "where Cube", "tree Dropper",
            "add UIMgr/Level3/Img Image", "add UIMgr/Level3/Img ImageMove maxPosX=500 maxPosY=300", "add UIMgr/Level3/Spot Transform position=620,100,0",
            "drag UIMgr/Level3/Img UIMgr/Level3/Spot", "where UIMgr/Level3/Img");
        Assert.Contains("Cube position (3, 0, 0)", o);
        Assert.Contains("  StartParent\n    Cube", GameHost.Between(o, "tree Dropper"));
        Assert.Contains("Img position (500, 100, 0)", o);

        var t = Town("where Main Camera", "add UIMgr/Level3/Panel Image", "add UIMgr/Level3/Panel DragDontMovCamera", "drag UIMgr/Level3/Panel 40,-22",
            "where Main Camera", "add UIMgr/Level3/Other Image", "drag UIMgr/Level3/Other 40,-22", "where Main Camera");
        var at = t.Split("> where Main Camera").Skip(1).Select(s => s.Substring(0, s.IndexOf(" rotation"))).ToArray();
        Assert.Equal(at[0], at[1]);
        Assert.NotEqual(at[1], at[2]);

        // A tap on the holed image in its hole passes through; elsewhere the image takes it.
        var h = GameHost.Run(GameHost.NewSave(), "wait 3", "add UIMgr/Level3/Cover/Hole Transform sizeDelta=50,50", "add UIMgr/Level3/Cover holeImage hole=@Hole",
            "add UIMgr/Level3/Cover Toggle", "click UIMgr/Level3/Cover", "tree Level3", "add UIMgr/Level3/Cover/Hole Transform position=100,100,0", "click UIMgr/Level3/Cover", "tree UIMgr/Level3");
        Assert.Contains("Cover <m_Sprite> [off]", GameHost.Between(h, "tree Level3"));
        Assert.Contains("Cover <m_Sprite> [on]", GameHost.Between(h, "tree UIMgr/Level3"));
    }

    // The button and data helpers and the building popups: a million coins, a longer slider, a grid of cubes, an addressable
    // building, a road's type from its neighbours, the GUI menu's scene, the gold-lack popup closed, the building introduction filled.
    [Fact]
    public void ButtonAndDataHelpersDoTheirPart()
    {
        var o = Town("tree Canvas", "add Cheat million", "call Cheat million.OnClickBnt_Jia_Qian", "tree TextMoney",
            "add UIMgr/Level3/Slider ChinarSlider", "call Slider ChinarSlider.OnCLickZeng_ZUiDA", "tree Slider",
            "add Cui TestCui", "wait 0.1", "where ShiLaJiDuiFeiChang_level1(Clone)",
            "add Road Transform position=24,0,-10", "add Road EditorRoad", "tree Road", "call Road EditorRoad.CreateRoadData",
            "add Menu Entry", "click AnalyticsEntry", "wait 0.1",
            "add Canvas/GoldLack BuildingUpGoldLack", "tree GoldLack", "click Btn_X", "tree GoldLack",
            "add Canvas/Intro BuildingJieShaoPanel iid=2", "call Intro BuildingJieShaoPanel.JieShaoBuild", "tree Intro",
            "add Canvas/Hazard BuildingJieShaoPanel iid=5", "call Hazard BuildingJieShaoPanel.JieShaoBuild", "tree Hazard",
            "add Cubes TestCreat", "where Cubes/CubeParent/CubePrefab(Clone)#100");
        Assert.DoesNotContain("GoldLack", GameHost.Between(o, "tree Canvas"));
        Assert.DoesNotContain("JieShao", GameHost.Between(o, "tree Canvas"));
        Assert.Contains("TextMoney \"1000000\"", GameHost.Between(o, "tree TextMoney"));
        Assert.Contains("text_ZDZ \"101\"", GameHost.Between(o, "tree Slider"));
        Assert.Contains("ShiLaJiDuiFeiChang_level1(Clone) position (0, 0, 0)", o);
        Assert.Contains("error: no active object Road", GameHost.Between(o, "tree Road"));
        Assert.Contains("\"roadType\":6,\"nearRoads\":[{\"x\":25.0,\"y\":0.0,\"z\":-10.0},{\"x\":24.0,\"y\":0.0,\"z\":-11.0}]", GameHost.Between(o, "call Road EditorRoad.CreateRoadData"));
        Assert.Contains("Scene 'AnalyticsEntry' couldn't be loaded", GameHost.Between(o, "click AnalyticsEntry"));
        Assert.Contains("Lacking_Gold", o.Substring(o.IndexOf("> tree GoldLack")));
        Assert.DoesNotContain("Lacking_Gold", GameHost.Between(o, "tree GoldLack"));
        Assert.Contains("Name_Text \"堆肥厂\"\n  Leve_Text \"1\"\n  JiaGe_Text \"600\"", GameHost.Between(o, "tree Intro"));
        Assert.Contains("Name_Text \"有害垃圾处理厂\"\n  Leve_Text \"6\"\n  JiaGe_Text \"2000\"", GameHost.Between(o, "tree Hazard"));
        Assert.Contains("CubePrefab(Clone) position (9, 0, 9)", o);
    }
}
