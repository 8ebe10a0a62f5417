// Stand-in for UnityEngine (CoreModule): SceneManagement, Time, Application, AsyncOperation, ScriptableObject, TextAsset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneData
    {
        public readonly string name;
        public readonly int buildIndex;
        public bool isLoaded;
        public SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime => time;
        public static float unscaledDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int frameCount => EngineLoop.frameCount;
        internal static float levelLoadTime;
        internal static void AdvanceFrame(float step) { deltaTime = step * timeScale; time += deltaTime; }
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static event Action quitting;
        // Set once Quit was called; the host ends when it sees it.
        public static bool HasQuit { get; private set; }
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version => "1.0";
        public static string identifier => "com.garbage.town";
        public static string productName => "Game";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath => System.IO.Directory.GetCurrentDirectory();
        public static string dataPath => Resources.RootPath;
        public static string streamingAssetsPath => System.IO.Path.Combine(Resources.RootPath, "StreamingAssets");
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            Debug.Log("Application.Quit");
            foreach (var mb in Engine.live.ToList()) Engine.Call(mb, "OnApplicationQuit");
            quitting?.Invoke();
        }
        // The host sends the app to the background (true) or brings it back (false), as the device would.
        public static void HostPause(bool paused)
        {
            foreach (var mb in Engine.live.ToList()) Engine.CallMethod(mb, "OnApplicationPause", paused);
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        [Obsolete] public static void LoadLevel(string name) => SceneManager.LoadScene(name);
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        event Action<AsyncOperation> completedHandlers;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }
        internal void Finish() { progress = 1f; isDone = true; completedHandlers?.Invoke(this); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            var m = type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            m?.Invoke(so, null);
            var e = type.GetMethod("OnEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            e?.Invoke(so, null);
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
        public override string ToString() => content;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() { var d = data; return Engine.allObjects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneOf == d).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string, LoadSceneMode, AsyncOperation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int nextIndex = 1;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        // The host registers how each scene name is built (scene files are not read here).
        public static void RegisterSceneBuilder(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneData);
        public static int sceneCount => 1;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, mode, null));
        public static void LoadScene(int sceneBuildIndex) => LoadScene(builders.Keys.ElementAtOrDefault(sceneBuildIndex) ?? sceneBuildIndex.ToString());
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        // Called at the start of a frame: the loads asked for in the previous frame take place.
        internal static void ProcessPendingLoads()
        {
            foreach (var p in pending.ToList())
            {
                if (p.Item3 != null && !p.Item3.allowSceneActivation) { p.Item3.progress = 0.9f; continue; }
                pending.Remove(p);
                LoadNow(p.Item1, p.Item2);
                p.Item3?.Finish();
            }
        }

        public static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Debug.Log("[Scene] load " + sceneName);
            var old = Engine.ActiveSceneData;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.allObjects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneOf != null && g.sceneOf != Engine.DontDestroyScene).ToList())
                    Engine.DestroyNow(go);
                old.isLoaded = false;
                sceneUnloaded?.Invoke(new Scene(old));
            }
            var data = new SceneData(sceneName, nextIndex++);
            Engine.ActiveSceneData = data;
            Time.levelLoadTime = Time.time;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            data.isLoaded = true;
            foreach (var root in Engine.allObjects.Where(g => g.sceneOf == data && g.transform.parent == null).ToList())
                Engine.RefreshActivation(root);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }
    }
}
