// Stand-in for the Unity engine's player loop: lifecycle calls, the fixed-step frame, deferred destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Hooks for stand-ins that need per-frame work outside a MonoBehaviour.
    public static class EngineLoop
    {
        public static event Action BeforeUpdate;
        public static event Action AfterLateUpdate;
        public static int frameCount;
        // Seconds of game time per frame.
        public static float FixedStep = 1f / 30f;
        static List<Action> nextFrame = new List<Action>();

        // Runs the action at the start of the next frame; one queued while the queue runs waits for
        // the frame after, and an exception is logged without stopping the others.
        public static void NextFrame(Action action) => nextFrame.Add(action);

        static void RunNextFrame()
        {
            var now = nextFrame;
            nextFrame = new List<Action>();
            foreach (var action in now)
            {
                try { action(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }

        // Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, then end-of-frame destroys.
        public static void Step()
        {
            frameCount++;
            // Game time moves by the same FixedStep every frame, unlike Unity, where deltaTime
            // follows real elapsed time.
            Time.AdvanceFrame(FixedStep);
            SceneManager.ProcessPendingLoads();
            BeforeUpdate?.Invoke();
            RunNextFrame();
            var behaviours = Engine.live.ToList();
            foreach (var mb in behaviours)
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Engine.Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here, after Start and before Update. Unity
            // runs it zero, one or more times per frame to keep pace with its fixed timestep.
            foreach (var mb in behaviours) if (mb.started && mb.isActiveAndEnabled) Engine.Call(mb, "FixedUpdate");
            foreach (var mb in behaviours) if (mb.started && mb.isActiveAndEnabled) Engine.Call(mb, "Update");
            foreach (var co in Engine.coroutines.ToList()) co.Step();
            Engine.coroutines.RemoveAll(c => c.done);
            foreach (var inv in Engine.invokes.ToList())
            {
                if (inv.cancelled || Time.time + 1e-4f < inv.due) continue;
                if (inv.owner == null) { inv.cancelled = true; continue; }
                if (inv.repeat > 0) inv.due += inv.repeat;
                else { inv.cancelled = true; inv.owner.invokes.Remove(inv); }
                Engine.Call(inv.owner, inv.method, false);
            }
            Engine.invokes.RemoveAll(i => i.cancelled);
            foreach (var mb in Engine.live.ToList()) if (mb.started && mb.isActiveAndEnabled) Engine.Call(mb, "LateUpdate");
            // OnGUI runs once a frame here, after LateUpdate. Unity calls it again for each GUI
            // event, such as layout and repaint, so usually several times per frame.
            foreach (var mb in Engine.live.ToList()) if (mb.started && mb.isActiveAndEnabled) Engine.Call(mb, "OnGUI");
            AfterLateUpdate?.Invoke();
            foreach (var co in Engine.coroutines.ToList()) co.Step(true);
            Engine.FlushDestroys();
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(float, Object)> delayedDestroy = new List<(float, Object)>();
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1) { isLoaded = true };
        internal static SceneData ActiveSceneData = new SceneData("SampleScene", 0) { isLoaded = true };

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            methods[(type, name, argCount)] = m;
            return m;
        }

        // Calls a message method if the behaviour has one; exceptions are logged as Unity does.
        internal static void Call(MonoBehaviour mb, string name, bool coroutineResult = true)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                if (r is System.Collections.IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static bool CallMethod(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name, 1);
            object[] args = null;
            if (m != null) args = new[] { arg };
            else m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, args);
                if (r is System.Collections.IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        // Brings every object of a hierarchy in line with its activeInHierarchy: Awake and OnEnable, or OnDisable.
        internal static void RefreshActivation(GameObject go)
        {
            if (go == null || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.wasActive)
            {
                go.wasActive = now;
                if (!now) foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.StopAllCoroutines();
                foreach (var c in go.components.ToList()) RefreshComponent(c);
            }
            foreach (var child in go.transform.children.ToList()) RefreshActivation(child.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            var go = c.gameObject;
            if (!go.activeInHierarchy)
            {
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                live.Add(mb);
                Call(mb, "Awake");
                if (c.destroyed || !go.activeInHierarchy) return;
            }
            if (mb.enabledValue && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!mb.enabledValue && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void FlushDestroys()
        {
            foreach (var d in delayedDestroy.Where(d => Time.time >= d.Item1).ToList())
            {
                delayedDestroy.Remove(d);
                pendingDestroy.Add(d.Item2);
            }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            if (obj is GameObject go)
            {
                DisableTree(go);
                DestroyTree(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); } DestroyBehaviour(mb); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DisableTree(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            foreach (var child in go.transform.children.ToList()) DisableTree(child.gameObject);
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.destroyed = true;
            }
            go.destroyed = true;
            allObjects.Remove(go);
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.awoken) Call(mb, "OnDestroy");
            live.Remove(mb);
        }
    }
}
