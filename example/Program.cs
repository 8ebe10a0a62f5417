// The host example: stands where the Unity player would. It builds the boot scene, runs frames,
// and reads one command a line from standard input (click, drag, press, wait, key, touch, tree, quit), and does the
// editor's and the system's part for scripts that only a scene attaches (add, call, type, pause, resume, where).
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        SceneBuilders.RegisterAll();
        SceneManager.LoadNow("Boot", LoadSceneMode.Single);
        Frames(2);
        string line;
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            Frames(2);
        }
        Console.Out.Flush();
    }

    static void Run(string line)
    {
        var parts = line.Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "click":
                // An immediate-mode (OnGUI) button is pressed by its label.
                if (TryFind(arg) == null && GUI.HostDrawn(arg)) GUI.HostPress(arg);
                else Pointer.Click(Find(arg));
                break;
            case "press":
                var p = arg.Split(' ');
                Pointer.Press(Find(string.Join(" ", p.Take(p.Length - 1))), float.Parse(p.Last(), CultureInfo.InvariantCulture));
                break;
            case "drag":
                var d = arg.Split(' ');
                if (d[0].Contains(',') && !d[0].Contains('/')) Pointer.DragFrom(d[0], d[1]);
                else Pointer.Drag(Find(d[0]), d[1]);
                break;
            case "key": Input.HostPressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Frames(1); break;
            case "touch":
                var t = arg.Split(' ');
                int finger = int.Parse(t[0]);
                var xy = t[1].Split(',');
                if (t[1] == "up") Input.HostTouch(finger, Input.touches.First(x => x.fingerId == finger).position, false);
                else Input.HostTouch(finger, new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)), true);
                break;
            case "tree": Console.Write(Screen2Text.Tree(arg == "" ? null : Find(arg))); break;
            case "add":
                // add PATH TYPE [FIELD=VALUE...]: the editor's Add Component, on a new empty object where none has that path.
                var words = arg.Split(' ');
                var names = words.Where(w => !w.Contains('=')).ToArray();
                var type = ViewLoader.FindType(names.Last()) ?? throw new Exception("no type " + names.Last());
                ViewLoader.AddInEditor(FindOrCreate(string.Join(" ", names.SkipLast(1))), type, words.Where(w => w.Contains('=')));
                break;
            case "call":
                // call PATH TYPE.METHOD: a button's persistent On Click, or the inspector's context menu (on an inactive object too).
                var target = arg.Substring(arg.LastIndexOf(' ') + 1);
                var path = arg.Substring(0, arg.LastIndexOf(' '));
                var component = (TryFind(path) ?? ViewLoader.FindInScene(path)?.gameObject ?? Find(path)).GetComponent(target.Substring(0, target.LastIndexOf('.'))) ?? throw new Exception("no component " + target);
                component.GetType().GetMethod(target.Substring(target.LastIndexOf('.') + 1), Type.EmptyTypes)
                    .Invoke(component, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null);
                break;
            case "type":
                var field = arg.Split(' ', 2);
                Find(field[0]).GetComponent<UnityEngine.UI.InputField>().text = field.Length > 1 ? field[1] : "";
                break;
            case "pause": Application.HostPause(true); break;
            case "resume": Application.HostPause(false); break;
            case "where": Console.WriteLine(Screen2Text.Where(Find(arg))); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + parts[0]); break;
        }
    }

    // A hierarchy path ("UIMgr/MainUI/BtnShop") or an object name; active objects first.
    internal static GameObject Find(string path)
    {
        // PATH#N: the Nth (from 1) active object at that path, in hierarchy order, for clones sharing a name.
        var hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out var nth))
        {
            var p = path.Substring(0, hash);
            var hits = UnityEngine.Object.FindObjectsOfType<Transform>().Where(x => x.gameObject.activeInHierarchy && (PathOf(x).EndsWith("/" + p) || PathOf(x) == p)).OrderBy(Order, StringComparer.Ordinal).ToList();
            return nth >= 1 && nth <= hits.Count ? hits[nth - 1].gameObject : throw new Exception("no active object " + path);
        }
        return TryFind(path) ?? throw new Exception("no active object " + path);
    }

    static GameObject TryFind(string path)
    {
        var go = GameObject.Find(path);
        if (go != null) return go;
        var all = UnityEngine.Object.FindObjectsOfType<Transform>();
        return all.FirstOrDefault(x => PathOf(x).EndsWith("/" + path) || PathOf(x) == path)?.gameObject;
    }

    // GameObject > Create Empty (Child): the missing objects of the path are made, in the active scene.
    static GameObject FindOrCreate(string path)
    {
        var go = TryFind(path);
        if (go != null) return go;
        var slash = path.LastIndexOf('/');
        go = new GameObject(path.Substring(slash + 1));
        if (slash > 0) go.transform.SetParent(FindOrCreate(path.Substring(0, slash)).transform, false);
        return go;
    }

    static string Order(Transform t) => t.parent == null ? t.name : Order(t.parent) + "/" + t.GetSiblingIndex().ToString("D5");

    internal static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    internal static void Frames(int n) { for (int i = 0; i < n && !Application.HasQuit; i++) EngineLoop.Step(); }

    // Runs frames for the game time asked, keeping the wall clock in step for code that reads DateTime.Now.
    internal static void Wait(float seconds)
    {
        var start = DateTime.Now;
        int frames = Math.Max(1, (int)Math.Round(seconds / EngineLoop.FixedStep));
        for (int i = 0; i < frames && !Application.HasQuit; i++)
        {
            EngineLoop.Step();
            var due = start.AddSeconds((i + 1) * EngineLoop.FixedStep);
            var ahead = due - DateTime.Now;
            if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
        }
    }
}
