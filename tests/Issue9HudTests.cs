// Issue 9: the HUD, the camera, audio, messages and the cleanliness meter, played from the example past the tutorial.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Issue9HudTests
{
    // A save past the tutorial's last step, so every HUD button shows.
    static string Save(string extra = "")
    {
        var save = GameHost.NewSave();
        File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31" + extra + "}");
        return save;
    }

    static string Play(string save, params string[] commands) =>
        GameHost.Run(save, new[] { "wait 2", "click BtnStart", "wait 3" }.Concat(commands).ToArray());

    [Fact]
    public void HudTextsFollowTheGarbageTheViewButtonTogglesAndButtonsOpenPanels()
    {
        var save = Save();
        var o = Play(save, "tree MainUI(Clone)", "drag KeHui(Clone) CanKeHui", "wait 1.5", "click BtnView", "wait 1",
            "tree MainUI(Clone)", "click BtnView", "wait 1", "tree MainUI(Clone)/BtnView", "click BtnLevel", "wait 0.5", "tree UIMgr/Level2");
        var first = o.Substring(o.IndexOf("> tree MainUI(Clone)"));
        Assert.Contains("TextMoney \"0\"", first);
        Assert.Contains("TextLevel \"1\"", first);
        Assert.Contains("TextGarbageNum \"12\"", first);
        Assert.Contains("BtnFactory <Factory> [button]", first);
        var far = o.Substring(o.IndexOf("> click BtnView"));
        Assert.Contains("TextGarbageNum \"14\"", far);
        Assert.Contains("BtnView <ZoomIn", far);
        Assert.Contains("BuildingIcon0", far);
        var near = o.Substring(o.LastIndexOf("> tree MainUI(Clone)/BtnView"));
        Assert.Contains("BtnView <ZoomOut", near);
        Assert.Contains("LevelPanel(Clone)", near);
        Assert.Contains("\"GarbageList\":[5,3,3,3]", GameHost.Saved(save, "GarbageData"));
    }

    [Fact]
    public void CameraPansWithOneFingerRotatesWithTwoAndMovesToAPileBehindTheMask()
    {
        var o = Play(Save(), "drag Ground 30,-10", "touch 0 300,800", "touch 1 700,800", "touch 1 700,900", "touch 1 up", "touch 0 up",
            "click BtnView", "wait 1", "click GarbageDumpIcon(Clone)", "tree UIMgr", "wait 1", "tree UIMgr");
        Assert.Contains("开始移动", o.Substring(o.IndexOf("> drag Ground"), o.IndexOf("> touch 0 300") - o.IndexOf("> drag Ground")));
        Assert.Contains("镜头旋转", o.Substring(o.IndexOf("> touch 1 700,900")));
        var moving = o.Substring(o.IndexOf("> click GarbageDumpIcon"), o.IndexOf("> wait 1\n", o.IndexOf("> click GarbageDumpIcon")) - o.IndexOf("> click GarbageDumpIcon"));
        Assert.Contains("\n  Mask\n", moving);
        var arrived = o.Substring(o.LastIndexOf("> tree UIMgr"));
        Assert.DoesNotContain("\n  Mask\n", arrived);
        Assert.Contains("GarbageSortPanel(Clone)", arrived);
    }

    [Fact]
    public void BackgroundMusicPlaysAndAButtonPlaysItsEffect()
    {
        var o = Play(Save(), "wait 1", "tree AudioManager", "click BtnLevel", "tree AudioManager");
        var before = o.Substring(o.IndexOf("> tree AudioManager"), o.IndexOf("> click BtnLevel") - o.IndexOf("> tree AudioManager"));
        Assert.Matches("BGAudio \\(playing BGM[1-4]\\)", before);
        Assert.Contains("EffectAudio (stopped Button)", before);
        Assert.Contains("EffectAudio (playing Button)", o.Substring(o.IndexOf("> click BtnLevel")));
    }

    [Fact]
    public void AWrongLitterDropShowsItsToastForThreeSeconds()
    {
        var o = Play(Save(), "drag ChuYu(Clone) CanKeHui", "wait 0.5", "tree UIMgr", "wait 3", "tree UIMgr");
        var shown = o.Substring(o.IndexOf("> tree UIMgr"), o.LastIndexOf("> tree UIMgr") - o.IndexOf("> tree UIMgr"));
        Assert.Matches("TextContent \".+属于厨余垃圾，请投入厨余垃圾桶。\"", shown);
        Assert.DoesNotContain("TextContent", o.Substring(o.LastIndexOf("> tree UIMgr")));
    }

    [Fact]
    public void CleanlinessShowsTheSavedValueAndItsExplanationToggles()
    {
        var o = Play(Save(",\"Clean_Num\":57"), "click BtnClean", "tree BtnClean", "click BtnClean", "tree BtnClean");
        var open = o.Substring(o.IndexOf("> tree BtnClean"), o.LastIndexOf("> click BtnClean") - o.IndexOf("> tree BtnClean"));
        Assert.Contains("TextCleanNum \"57\"", open);
        Assert.Contains("ImageExplain", open);
        Assert.DoesNotContain("ImageExplain", o.Substring(o.LastIndexOf("> tree BtnClean")));
    }

    [Fact]
    public void CleanlinessRisesByOneUpToAHundred()
    {
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", GameHost.NewSave());
        var meter = new GameObject("BtnClean").AddComponent<Cleanliness>();
        meter.num = meter.gameObject.AddComponent<Text>();
        PlayerPrefs.SetInt("Clean_Num", 98);
        meter.Cleanliness_Num();
        Assert.Equal("99", meter.num.text);
        meter.Cleanliness_Num();
        meter.Cleanliness_Num();
        Assert.Equal("100", meter.num.text);
        Assert.Equal(100, PlayerPrefs.GetInt("Clean_Num"));
    }
}
