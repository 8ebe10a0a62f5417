// Stand-in for UnityEngine (CoreModule): MonoBehaviour with coroutines and Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToList()) if (c.root == routine) c.Stop(); }
        /// <summary>
        /// This matches the name each Coroutine takes from its routine's type, so it also stops
        /// coroutines started from an IEnumerator. Unity stops only those started through the
        /// string overloads.
        /// </summary>
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToList()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate);
        void AddInvoke(string methodName, float time, float repeat)
        {
            var entry = new InvokeEntry { owner = this, method = methodName, due = Time.time + Math.Max(0, time), repeat = repeat };
            invokes.Add(entry);
            Engine.invokes.Add(entry);
        }
        public void CancelInvoke() { foreach (var e in invokes) e.cancelled = true; invokes.Clear(); }
        public void CancelInvoke(string methodName)
        {
            foreach (var e in invokes.Where(e => e.method == methodName)) e.cancelled = true;
            invokes.RemoveAll(e => e.method == methodName);
        }
        public bool IsInvoking() => invokes.Count > 0;
        public bool IsInvoking(string methodName) => invokes.Any(e => e.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    internal class InvokeEntry
    {
        public MonoBehaviour owner;
        public string method;
        public float due, repeat;
        public bool cancelled;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float resumeAt;
        object waitingOn;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner; root = routine; stack.Push(routine);
            var n = routine.GetType().Name;
            methodName = n.StartsWith("<") && n.Contains('>') ? n.Substring(1, n.IndexOf('>') - 1) : n;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        bool Waiting(bool endOfFrame)
        {
            switch (waitingOn)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < resumeAt;
                case WaitForEndOfFrame _: return !endOfFrame;
                case Coroutine c: return !c.done;
                case AsyncOperation op: return !op.isDone;
                // WaitForFixedUpdate and any other unlisted yield fall through here, so the
                // routine resumes on the next per-frame step. Unity resumes after
                // WaitForFixedUpdate only once the next physics step has run.
                default: return false;
            }
        }

        // Runs the routine until its next yield; called at start and once each frame after Update.
        internal void Step(bool endOfFrame = false)
        {
            if (done) return;
            if (owner == null || owner.gameObject == null || !owner.gameObject.activeInHierarchy) { Stop(); return; }
            if (Waiting(endOfFrame)) return;
            if (endOfFrame && !(waitingOn is WaitForEndOfFrame)) return;
            waitingOn = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                if (y is CustomYieldInstruction custom) { if (!custom.keepWaiting) continue; stack.Push(custom); return; }
                waitingOn = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            Stop();
        }
    }
}
