// Issue 9: the HUD, the camera, audio, messages and the cleanliness meter, played from the example past the tutorial.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each game test seeds a save with GameHost.NewSave, runs it through the commands, and asserts on
/// slices of the printed output cut at the "&gt; command" echoes, plus values read back from the
/// save.
/// </summary>
public class Issue9HudTests
{
    // A save past the tutorial's last step, so every HUD button shows.
    static string Save(string extra = "")
    {
        var save = GameHost.NewSave();
        // The extra text goes inside the closing brace, so it must begin with a comma:
        // ",\"Clean_Num\":57" gives {"Toggle_Agreement":1,"CurrentGuideStep":31,"Clean_Num":57}.
        File.WriteAllText(save, "{\"Toggle_Agreement\":1,\"CurrentGuideStep\":31" + extra + "}");
        return save;
    }

    /// <summary>
    /// Waits out the login screen, starts, then waits for the town before running the given
    /// commands.
    /// </summary>
    static string Play(string save, params string[] commands) =>
        GameHost.Run(save, new[] { "wait 2", "click BtnStart", "wait 3" }.Concat(commands).ToArray());

    // Opens a pile, drops its twelve items in one bin and wins back each wrong one by the ad the error panel offers.
    static readonly string[] SortPile = new[] { "click BtnView", "wait 1", "click GarbageDumpIcon(Clone)", "wait 1" }
        .Concat(Enumerable.Range(0, 12).SelectMany(i => new[] { $"drag Pos{i}/SortItem(Clone) SortCanKeHui", "click BtnAds" })).ToArray();

    [Fact]
    public void HudTextsFollowThePickupsTheViewButtonTogglesAndButtonsOpenPanels()
    {
        var save = Save();
        var o = Play(save, SortPile.Concat(new[] { "wait 0.2", "click BtnAddMoneyItem(Clone)", "click BtnAddGarbage(Clone)", "wait 1.5",
            "tree MainUI(Clone)", "click BtnView", "wait 1", "tree MainUI(Clone)/BtnView", "click BtnLevel", "wait 0.5", "tree UIMgr/Level2" }).ToArray());
        // Everything from the first MainUI tree on, taken after the twelve ads were won and both
        // pickups clicked.
        var landed = o.Substring(o.IndexOf("> tree MainUI(Clone)"));
        Assert.Contains("TextMoney \"24\"", landed);
        Assert.Contains("TextLevel \"1\"", landed);
        Assert.DoesNotContain("TextGarbageNum \"12\"", landed);
        Assert.Contains("BtnView <ZoomIn", landed);
        Assert.Contains("BuildingIcon0", landed);
        // Cut at the last BtnView tree, so it shows the view after the second BtnView click plus
        // the level panel that BtnLevel opened.
        var near = o.Substring(o.LastIndexOf("> tree MainUI(Clone)/BtnView"));
        Assert.Contains("BtnView <ZoomOut", near);
        Assert.Contains("LevelPanel(Clone)", near);
        Assert.Contains("\"MMoney\":24,", GameHost.Saved(save, "GarbageData"));
    }

    [Fact]
    public void CameraPansWithOneFingerRotatesWithTwoAndMovesToAPileBehindTheMask()
    {
        // Finger 1 goes down while finger 0 is held, then moves 100 pixels down, so two fingers
        // are on the screen when it moves; both are then lifted.
        var o = Play(Save(), "drag Ground 30,-10", "touch 0 300,800", "touch 1 700,800", "touch 1 700,900", "touch 1 up", "touch 0 up",
            "click BtnView", "wait 1", "click GarbageDumpIcon(Clone)", "tree UIMgr", "wait 1", "tree UIMgr");
        // The move message must be printed during the one-finger drag, before any touch begins.
        Assert.Contains("开始移动", o.Substring(o.IndexOf("> drag Ground"), o.IndexOf("> touch 0 300") - o.IndexOf("> drag Ground")));
        Assert.Contains("镜头旋转", o.Substring(o.IndexOf("> touch 1 700,900")));
        // The span runs from the icon click to the next exact "> wait 1" line, so it holds the
        // first tree taken while the camera is still on its way.
        var moving = o.Substring(o.IndexOf("> click GarbageDumpIcon"), o.IndexOf("> wait 1\n", o.IndexOf("> click GarbageDumpIcon")) - o.IndexOf("> click GarbageDumpIcon"));
        Assert.Contains("\n  Mask\n", moving);
        var arrived = o.Substring(o.LastIndexOf("> tree UIMgr"));
        Assert.DoesNotContain("\n  Mask\n", arrived);
        Assert.Contains("GarbageSortPanel(Clone)", arrived);
    }

    [Fact]
    public void StoppingTheCameraAfterItsMoveEndedDoesNotRunTheMovesActionAgain()
    {
        // A pile's sorting panel opens once the camera arrives; the guide's stop, called later, reopens nothing.
        var o = Play(Save(), "click GarbageDump(Clone)#1", "wait 1", "tree UIMgr/Level2", "click GarbageSortPanel(Clone)/BtnClose",
            "call CameraController CameraController.StopTargetPos", "wait 0.5", "tree UIMgr/Level2");
        // While the camera's arrival has opened the panel, before BtnClose.
        Assert.Contains("GarbageSortPanel(Clone)", o.Substring(o.IndexOf("> tree UIMgr/Level2"), o.IndexOf("> click GarbageSortPanel") - o.IndexOf("> tree UIMgr/Level2")));
        Assert.DoesNotContain("GarbageSortPanel(Clone)", GameHost.Between(o, "tree UIMgr/Level2"));
    }

    [Fact]
    public void BackgroundMusicPlaysAButtonPlaysItsEffectAndAVideoStopsTheMusicTillItEnds()
    {
        var o = Play(Save(), "wait 1", "tree AudioManager", "click BtnLevel", "tree AudioManager",
            "click BtnView", "wait 1", "click BuildingIcon4", "wait 1", "tree AudioManager", "wait 2", "tree AudioManager");
        // Splitting on the echo and skipping the head leaves one piece per tree, in command order:
        // after the wait, after BtnLevel, during the building's video, and 2 s later.
        var trees = o.Split("> tree AudioManager").Skip(1).ToArray();
        // The background track may be any of BGM1 to BGM4.
        Assert.Matches("BGAudio \\(playing BGM[1-4]\\)", trees[0]);
        Assert.Contains("EffectAudio (stopped Button)", trees[0]);
        Assert.Contains("EffectAudio (playing Button)", trees[1]);
        Assert.Contains("BGAudio (stopped BGM", trees[2]);
        Assert.Contains("BGAudio (playing BGM", trees[3]);
    }

    [Fact]
    public void AWrongLitterDropShowsItsToastForThreeSeconds()
    {
        using var g = new GameHost.Game(Save());
        // Any litter kind except KeHui, so dropping it on the recyclables can is a wrong drop.
        var b = Issue4Tests.Litter(g).First(x => x != "KeHui");
        // The kind's display name is read at the same index in KindNames that b has in Kinds.
        var kind = Issue4Tests.KindNames[System.Array.IndexOf(Issue4Tests.Kinds, b)];
        Assert.Matches($"TextContent \".+属于{kind}，请投入{kind}桶。\"", g.Do($"drag {b}(Clone) CanKeHui", "wait 0.5", "tree UIMgr"));
        // 3.5 s after the drop the toast is gone.
        Assert.DoesNotContain("TextContent", g.Do("wait 3", "tree UIMgr"));
    }

    [Fact]
    public void SortingTheMountainRaisesCleanlinessAndItsExplanationToggles()
    {
        var save = Save(",\"Clean_Num\":57");
        // Each drop is followed by BtnDeduct rather than the ad button, and the meter goes from
        // the seeded 57 to 58.
        var o = Play(save, new[] { "click GarbageMountain", "wait 1" }
            .Concat(Enumerable.Range(0, 12).SelectMany(i => new[] { $"drag Pos{i}/SortItem(Clone) SortCanKeHui", "click BtnDeduct" }))
            .Concat(new[] { "click BtnClean", "tree BtnClean", "click BtnClean", "tree BtnClean" }).ToArray());
        // From the first BtnClean tree to the second click, while the explanation is open.
        var open = o.Substring(o.IndexOf("> tree BtnClean"), o.LastIndexOf("> click BtnClean") - o.IndexOf("> tree BtnClean"));
        Assert.Contains("TextCleanNum \"58\"", open);
        Assert.Contains("ImageExplain", open);
        Assert.DoesNotContain("ImageExplain", o.Substring(o.LastIndexOf("> tree BtnClean")));
        Assert.Equal("58", GameHost.Saved(save, "Clean_Num"));
    }

    [Fact]
    public void CleanlinessRisesByOneUpToAHundred()
    {
        // Points PlayerPrefs at a fresh save before the meter is built without any scene.
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", GameHost.NewSave());
        var meter = new GameObject("BtnClean").AddComponent<Cleanliness>();
        meter.num = meter.gameObject.AddComponent<Text>();
        PlayerPrefs.SetInt("Clean_Num", 98);
        // From 98, the first call gives 99, the second 100, and the third stays at 100, which is
        // the cap.
        meter.Cleanliness_Num();
        Assert.Equal("99", meter.num.text);
        meter.Cleanliness_Num();
        meter.Cleanliness_Num();
        Assert.Equal("100", meter.num.text);
        Assert.Equal(100, PlayerPrefs.GetInt("Clean_Num"));
    }
}
