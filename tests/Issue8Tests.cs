// Issue 8: the other ad providers and SDK demos, analytics, the real-name check and minors' play time, the scene helpers (jobs 28-31).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vivo;
using Xunit;
using Object = UnityEngine.Object;

[CollectionDefinition("Issue8 scene", DisableParallelization = true)]
public class Issue8SceneCollection { }

// A small scene in this process on a fresh save, with the persistent managers; what it printed is in Output.
// Dispose destroys every object the test made and clears the singletons it set.
sealed class Issue8Scene : IDisposable
{
    readonly HashSet<Object> before = new HashSet<Object>(Object.FindObjectsOfType<Transform>().Select(t => t.gameObject));
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public string Output => output.ToString();
    public UIMgr UI;
    // The ids the game's OnRewarded listeners received.
    public readonly List<string> Rewarded = new List<string>();
    readonly Action<object> rewarded;

    public Issue8Scene(bool managers = true)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        SceneManager.RegisterSceneBuilder("Issue8Fresh", () => { });
        SceneManager.LoadNow("Issue8Fresh", LoadSceneMode.Single);
        Console.SetOut(output);
        EventManager.AddListener(EventType.OnRewarded, rewarded = o => Rewarded.Add((string)o));
        typeof(UserIdentityMgr).GetField("instacne", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        if (!managers) return;
        // Tables and resource caches of earlier tests in this process are not this scene's.
        typeof(ExcelDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(ResourceMgr).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        new GameObject("GameManager").AddComponent<GameManager>();
        View("""{"name":"AudioManager","components":[{"type":"AudioManager","fields":{"AudioSources":["@BG","@Effect"]}}],"children":[{"name":"BG","components":[{"type":"AudioSource"}]},{"name":"Effect","components":[{"type":"AudioSource"}]}]}""");
        UI = View("""{"name":"UIMgr","components":[{"type":"UIMgr","fields":{"mNoticePanel":"@NoticePanel"}}],"children":[{"name":"NoticePanel","components":[{"type":"NoticePanel"}]}]}""").GetComponent<UIMgr>();
        Step();
    }

    public static GameObject View(string json) => Object.Instantiate(ViewLoader.Build(json));

    public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) EngineLoop.Step(); }

    public void Dispose()
    {
        foreach (var go in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.transform.parent == null && !before.Contains(g)).ToList())
            Object.DestroyImmediate(go);
        EventManager.RemoveListener(EventType.OnRewarded, rewarded);
        UIMgr.Instance = null;
        AudioManager.Instance = null;
        GameManager.Instance = null;
        typeof(UserIdentityMgr).GetField("instacne", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Input.HostSetMousePosition(Vector3.zero);
        Console.SetOut(console);
    }
}

// The ID-card service stand-in, started as its own process and set as this process's http_proxy.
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
        Environment.SetEnvironmentVariable("http_proxy", process.StandardOutput.ReadLine());
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { process.StandardInput.Close(); process.WaitForExit(5000); };
    }
}

[Collection("Issue8 scene")]
public class Issue8Tests
{
    // An 18-digit number born on the given day with its check digit; an odd sequence digit is a man.
    static string IdNumber(DateTime birthday, int sequence = 123)
    {
        string body = "110105" + birthday.ToString("yyyyMMdd") + sequence.ToString("D3");
        int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        return body + "10X98765432"[weights.Select((w, i) => w * (body[i] - '0')).Sum() % 11];
    }

    // Job 28: each other provider's reward reaches the game's OnRewarded listeners.
    [Fact]
    public void EachOtherAdProviderPaysItsRewardToTheGame()
    {
        using var scene = new Issue8Scene();
        var got = scene.Rewarded;
        IAds unity = new UnityAds();
        unity.Init();
        Issue8Scene.Step(2);
        unity.PlayRewardAds("rewardedVideo");
        Issue8Scene.Step(2);
        Assert.Empty(got);
        unity.PlayRewardAds("rewardedVideo");
        Issue8Scene.Step(3);
        new VivoAds().PlayRewardAds("vivo-reward");
        Issue8Scene.Step(6);
        new NoAds().PlayRewardAds("no-ads");
        Assert.Equal(new[] { "rewardedVideo", "vivo-reward", "no-ads" }, got);
        Assert.Contains("OnUnityAdsDidFinish rewardedVideo Finished", scene.Output);
        Assert.Contains("[Vivo] showAd vivo-reward", scene.Output);
    }

    // Vivo's plain ad pays when closed and closes the loading screen; an empty position fails without paying.
    [Fact]
    public void VivoInterstitialPaysOnCloseAndAFailedLoadPaysNothing()
    {
        using var scene = new Issue8Scene();
        IAds vivo = new VivoAds();
        scene.UI.ShowLoading();
        vivo.PlayAds("vivo-plain");
        Issue8Scene.Step(7);
        Assert.False(scene.UI.LoadingGO.activeSelf);
        Assert.Equal(new[] { "vivo-plain" }, scene.Rewarded);
        scene.UI.ShowLoading();
        vivo.PlayRewardAds("");
        Issue8Scene.Step(3);
        Assert.False(scene.UI.LoadingGO.activeSelf);
        Assert.Equal(new[] { "vivo-plain" }, scene.Rewarded);
        Assert.Contains("OnErrorposId is empty", scene.Output);
    }

    // The Tencent demos and the toast demo: show refuses until loaded; banner view added and removed.
    [Fact]
    public void SdkDemosLoadThenShowAndTheBannerViewComesAndGoes()
    {
        using var scene = new Issue8Scene();
        var go = new GameObject("Demos");
        var inter = go.AddComponent<Intersititial>();
        inter.ShowNoVideoAd();
        Assert.Contains("[Toast] 等待广告加载完成", scene.Output);
        foreach (var (load, show) in new (Action, Action)[] { (inter.LoadNoVideoAd, inter.ShowNoVideoAd), (inter.LoadVideoAd, inter.ShowVideoAd), (inter.LoadFullScreenVideoAd, inter.ShowFullScreenVideoAd) })
        {
            load();
            Issue8Scene.Step(2);
            show();
            Issue8Scene.Step(8);
        }
        Assert.Equal((3, 3), (scene.Output.Split("[Toast] OnAdLoaded").Length - 1, scene.Output.Split("[Toast] OnAdClosed").Length - 1));
        Assert.Contains("[Toast] OnVideoCompleted", scene.Output);
        var banner = go.AddComponent<BannerExample>();
        banner.LoadAndShowBanner();
        Issue8Scene.Step(3);
        banner.CloseBannerAdView();
        Assert.Contains("[Toast] OnAdExposured", scene.Output);
        Assert.Contains("[GDT] showAdView android.widget.FrameLayout (1 on screen)", scene.Output);
        Assert.Contains("[GDT] removeAdView android.widget.FrameLayout (0 on screen)", scene.Output);
        go.AddComponent<ToastExample>().Toast();
        Assert.Contains("[Toast] This is a Toast", scene.Output);
    }

    // Job 29: the game's analytics events print as the player starts a game, and quitting reports the kill.
    [Fact]
    public void AnalyticsEventsPrintAsThePlayerStartsAndQuits()
    {
        var o = GameHost.Run(GameHost.NewSave(), "wait 3", "click AgreeToggle", "click BtnStart", "wait 2");
        var at = new[] { "[Umeng] event OpenGame", "[Umeng] start appKey=YOUR_UMENG_APP_KEY channel=umeng", "[Umeng] event StartGame", "[Umeng] kill process" }
            .Select(line => o.IndexOf(line)).ToArray();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
    }

    [Fact]
    public void LifeCycleCallbackReportsPauseAndResumeAndJsonParsesForReal()
    {
        using var scene = new Issue8Scene();
        new GameObject("Umeng").AddComponent<UmengAndroidLifeCycleCallBack>();
        Application.HostPause(true);
        Application.HostPause(false);
        Assert.Contains("[Umeng] pause" + Environment.NewLine + "[Umeng] resume", scene.Output);
        var node = Umeng.JSON.Parse("""{"user":{"name":"小明","age":12,"vip":true},"tags":["a","b"],"none":null}""");
        Assert.Equal("小明", node["user"]["name"].Value);
        Assert.Equal(12, node["user"]["age"].AsInt);
        Assert.True(node["user"]["vip"].AsBool);
        Assert.Equal(2, node["tags"].Count);
        Assert.Equal("b", (string)node["tags"][1]);
        Assert.True(node["none"] == null && node["missing"] == null);
        Assert.Throws<FormatException>(() => Umeng.JSON.Parse("{\"a\":}"));
    }

    static UserIdentityView IdentityView() => Issue8Scene.View(
        """{"name":"UserIdentityView","components":[{"type":"UserIdentityView","fields":{"noticePanel":"@NoticePanel"}}],"children":[{"name":"NoticePanel","components":[{"type":"NoticePanel"}]}]}""").GetComponent<UserIdentityView>();

    static void Confirm(UserIdentityView view, string name, string number)
    {
        view.InputFieldName.text = name;
        view.InputFieldCode.text = number;
        view.BtnConfig.onClick.Invoke();
        Issue8Scene.Step();
    }

    // Job 30: an adult's real name and number pass the service; the answer is kept, the age read, the start shown.
    [Fact]
    public void RealNameCheckPassesAnAdultAgainstTheService()
    {
        IdCardService.Start();
        using var scene = new Issue8Scene();
        var view = IdentityView();
        view.ShowUI(OpenUIMsgType.None, null, null);
        Assert.True(view.IDConfigPanel.activeSelf);
        var birthday = DateTime.Today.AddYears(-30).AddDays(-1);
        Confirm(view, "张三", IdNumber(birthday));
        Assert.False(view.IDConfigPanel.activeSelf);
        Assert.True(view.BtnStartGame.gameObject.activeSelf);
        view.BtnAge.onClick.Invoke();
        Issue8Scene.Step();
        Assert.Equal("当前的年龄：30", scene.UI.TextContent.text);
        var saved = JsonUtility.FromJson<UserIDDataRespone>(PlayerPrefs.GetString("UserIDDataRespone"));
        Assert.Equal((birthday.ToString("yyyy-MM-dd"), "男", "张三"), (saved.result.IdCardInfor.birthday, saved.result.IdCardInfor.sex, saved.result.realname));
    }

    // Numbers the game or the service refuse, and the view's built-in test names.
    [Fact]
    public void WrongNumbersAreRefusedAndTheTestNamesAnswerWithoutTheService()
    {
        IdCardService.Start();
        using var scene = new Issue8Scene();
        var mgr = UserIdentityMgr.Instacne;
        Assert.True(mgr.CheckIDCard("110105900101123") && mgr.CheckIDCard(IdNumber(new DateTime(1990, 1, 1))));
        Assert.False(mgr.CheckIDCard("11010519900101123"));
        var view = IdentityView();
        Confirm(view, "张三", "11010519900101123");
        Assert.Equal("请输入正确格式的身份证号码", scene.UI.TextContent.text);
        Assert.DoesNotContain("[IdCardService]", scene.Output);
        var good = IdNumber(new DateTime(1990, 1, 1));
        Confirm(view, "张三", good.Substring(0, 17) + (good[17] == '0' ? '1' : '0'));
        Assert.Equal("检测未通过！ 请输入正确格式的身份证号码", scene.UI.TextContent.text);
        Assert.False(mgr.CheckHasAuthentication());
        Confirm(view, "错误身份证", "");
        Assert.False(mgr.CheckHasAuthentication());
        Confirm(view, "成年", "");
        Assert.True(mgr.Age > 18);
        Confirm(view, "未成年", "");
        Assert.InRange(mgr.Age, 1, 17);
        Confirm(view, "李四", "110105900101124");
        Assert.Equal(DateTime.Today.Year - 1990, mgr.Age);
        Assert.Equal("女", mgr.UserIdDataRespone.result.IdCardInfor.sex);
    }

    // A minor: the 90-minute limit counts the day's play and logs out; at night the 22:00-08:00 notice.
    [Fact]
    public void MinorsPlayTimeIsLimitedByDayTotalAndByNight()
    {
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
                using var scene = new Issue8Scene();
                PlayerPrefsManager.SetOnlineTime(90 * 60 - 0.5f);
                var view = IdentityView();
                Confirm(view, "未成年", "");
                if (!night) Issue8Scene.Step(35);
                Assert.True(view.noticePanel.gameObject.activeSelf);
                Assert.Equal(night ? "未成年人在22时至次日8时禁止进入游戏" : "游戏时长不足,请退出游戏", view.noticePanel.TextContent.text);
                Assert.True(view.MaskGO.activeSelf);
                Assert.False(view.BtnStartGame.gameObject.activeSelf);
                Assert.Equal(night ? 90 * 60 - 0.5f : 90 * 60 + 0.5f, PlayerPrefsManager.GetOnlineTime());
                view.BtnTime.onClick.Invoke();
                Issue8Scene.Step();
                Assert.Equal("当前的游戏时间：" + PlayerPrefsManager.GetOnlineTime(), scene.UI.TextContent.text);
                if (night) view.noticePanel.BtnConfig.onClick.Invoke();
                Assert.Equal(!night, view.noticePanel.gameObject.activeSelf);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }

    // Job 31: the helpers that move, spin, fade, burst, expire or stay across a scene load, each attached to an object.
    [Fact]
    public void SceneHelpersMoveSpinFadeBurstExpireAndStay()
    {
        using var scene = new Issue8Scene();
        var cloud = new GameObject("Cloud").AddComponent<CloudMove>();
        var farCloud = new GameObject("FarCloud").AddComponent<CloudMove>();
        farCloud.transform.position = new Vector3(0, 0, 69.99f);
        var spin = new GameObject("Spin").AddComponent<rotation>();
        var rotater = new GameObject("Rotater").AddComponent<ImageRotater>();
        rotater.imgrotater = new GameObject("Img").transform;
        var shine = new GameObject("Shine", typeof(MeshRenderer)).AddComponent<ColorShine>();
        var expiring = new GameObject("Expiring").AddComponent<AutoDestory>();
        expiring.DestoryTime = 1;
        var kept = new GameObject("Kept").AddComponent<DontDestory>();
        BombParticle.CreateBombParticle(cloud.transform, Color.blue);
        Issue8Scene.Step(8);
        var burst = Object.FindObjectOfType<BombParticle>();
        Assert.Equal((new Vector3(0, 0, -1), Color.blue), (burst.transform.position, burst.GetComponent<ParticleSystem>().startColor));
        Assert.InRange(shine.Material.color.a, 0.21f, 0.69f);
        Issue8Scene.Step(22);
        Assert.Contains(Mathf.RoundToInt(cloud.transform.position.z), new[] { 2, 3, 4 });
        Assert.InRange(farCloud.transform.position.z, -50f, -46f);
        Assert.Equal((90, 50), (Mathf.RoundToInt(spin.transform.eulerAngles.z), Mathf.RoundToInt(rotater.imgrotater.eulerAngles.z)));
        Issue8Scene.Step(5);
        Assert.True(expiring == null && burst == null);
        SceneManager.RegisterSceneBuilder("Issue8Empty", () => { });
        SceneManager.LoadNow("Issue8Empty", LoadSceneMode.Single);
        Assert.True(kept != null && spin == null);
    }

    // The pointer helpers: drag a 3D object on its layer, drag a UI element inside its bounds, the hole lets taps through, a drag holds the camera.
    [Fact]
    public void PointerHelpersDragWithinBoundsAndLetTapsThroughTheHole()
    {
        using var scene = new Issue8Scene(false);
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 10, -10);
        camera.transform.eulerAngles = new Vector3(45, 0, 0);
        var cube = new GameObject("Cube").AddComponent<BoxCollider>();
        cube.gameObject.layer = 8;
        var drop = new GameObject("Drop").AddComponent<Drop>();
        drop.canDrag = 1 << 8;
        drop.StartParent = new GameObject("Start").transform;
        Issue8Scene.Step();
        foreach (var (at, down) in new[] { (Vector3.zero, true), (new Vector3(2, 0, 0), true), (new Vector3(2, 0, 0), false), (new Vector3(-3, 0, 0), false) })
        {
            Input.HostSetMouse(camera.WorldToScreenPoint(at), down);
            Issue8Scene.Step();
        }
        Assert.Equal(drop.StartParent, cube.transform.parent);
        Assert.Equal(new Vector3(2, 0, 0), cube.transform.position.ToIntV3());

        var image = new GameObject("Image").AddComponent<ImageMove>();
        (image.maxPosX, image.maxPosY) = (500, 300);
        Issue8Scene.Step();
        var drag = new PointerEventData(null) { position = new Vector2(620, 100) };
        image.OnBeginDrag(drag);
        Assert.Equal(new Vector3(500, 100, 0), image.transform.position);
        drag.position = new Vector2(-20, 400);
        image.OnDrag(drag);
        Assert.Equal(new Vector3(0, 300, 0), image.transform.position);

        var holder = new GameObject("Holder");
        holder.SetActive(false);
        var hole = (RectTransform)new GameObject("Hole").transform;
        hole.SetParent(holder.transform, false);
        (hole.position, hole.sizeDelta) = (new Vector3(100, 100, 0), new Vector2(50, 50));
        var holed = holder.AddComponent<holeImage>();
        holder.SetActive(true);
        Input.HostSetMousePosition(new Vector3(110, 90, 0));
        Assert.False(holed.IsRaycastLocationValid(Vector2.zero, null));
        Input.HostSetMousePosition(new Vector3(300, 300, 0));
        Assert.True(holed.IsRaycastLocationValid(Vector2.zero, null));

        var panel = new GameObject("Panel").AddComponent<DragDontMovCamera>();
        panel.OnBeginDrag(drag);
        Assert.True(BuildingsManager.Instance.CameraCannotMove);
        panel.OnEndDrag(drag);
        Assert.False(BuildingsManager.Instance.CameraCannotMove);
    }

    // The button and data helpers: a million coins, a longer slider, a bouncing button stopped by its tap,
    // a grid of cubes, an addressable building, a road's type from its neighbours, and the GUI menu's scene.
    [Fact]
    public void ButtonAndDataHelpersDoTheirPart()
    {
        using var scene = new Issue8Scene();
        long money = GameManager.Instance.MData.MMoney;
        new GameObject("Cheat").AddComponent<million>().OnClickBnt_Jia_Qian();
        Assert.Equal(money + 1000000, GameManager.Instance.MData.MMoney);

        var slider = Issue8Scene.View("""{"name":"Slider","components":[{"type":"ChinarSlider"}]}""").GetComponent<ChinarSlider>();
        slider.OnCLickZeng_ZUiDA();
        Assert.Equal("101", slider.text_ZDZ.text);

        var button = new GameObject("Btn").AddComponent<Button>();
        PlayerPrefsManager.SetInt("Issue8Bounce", 1);
        button.AddBtnAnim("Issue8Bounce");
        button.AddBtnAnim("Issue8Bounce");
        Issue8Scene.Step(3);
        Assert.True(button.transform.localPosition.y > 0);
        button.onClick.Invoke();
        Issue8Scene.Step();
        Assert.Equal((Vector3.zero, false, null), (button.transform.localPosition, PlayerPrefs.HasKey("Issue8Bounce"), button.GetComponent<AddBtnAnim>()));

        var grid = new GameObject("Grid");
        grid.SetActive(false);
        var creat = grid.AddComponent<TestCreat>();
        creat.CubePrefab = ViewLoader.Build("""{"name":"Cube"}""");
        creat.CubeParent = new GameObject("Cubes").transform;
        grid.SetActive(true);
        new GameObject("Cui").AddComponent<TestCui>();
        Issue8Scene.Step(3);
        Assert.Equal(100, creat.CubeParent.childCount);
        Assert.Equal(new Vector3(9, 0, 9), creat.CubeParent.GetChild(99).position);
        Assert.NotNull(GameObject.Find("ShiLaJiDuiFeiChang_level1(Clone)"));

        var road = new GameObject("EditorRoad").AddComponent<EditorRoad>();
        road.transform.position = new Vector3(3, 0, 5);
        foreach (var at in new[] { new Vector3(3, 0, 6), new Vector3(4, 0, 5) })
        {
            var next = new GameObject("Road").AddComponent<BoxCollider>();
            (next.gameObject.layer, next.transform.position) = (9, at);
        }
        Issue8Scene.Step();
        Assert.False(road.gameObject.activeSelf);
        Assert.Equal(RoadType.LeftUp, road.CreateRoadData().roadType);

        SceneManager.RegisterSceneBuilder("AnalyticsEntry", () => new GameObject("AnalyticsDemo"));
        new GameObject("Entry").AddComponent<Entry>();
        Issue8Scene.Step();
        GUI.HostPress("AnalyticsEntry");
        Issue8Scene.Step(2);
        Assert.NotNull(GameObject.Find("AnalyticsDemo"));
    }
}
