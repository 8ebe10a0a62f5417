// Stand-in for UnityEngine.Events (CoreModule): UnityAction and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners, in the order added; not serialized, so copies start with none.
        [NonSerialized] List<Delegate> calls;

        internal void AddCall(Delegate call)
        {
            if (call == null) throw new ArgumentNullException(nameof(call));
            (calls ??= new List<Delegate>()).Add(call);
        }

        // Removes every listener with the same target and method, as Unity does.
        internal void RemoveCall(Delegate call)
        {
            if (call == null || calls == null) return;
            calls.RemoveAll(c => ReferenceEquals(c.Target, call.Target) && c.Method == call.Method);
        }

        // The listeners at the moment of the call: changes made by a listener apply to the next Invoke.
        internal Delegate[] Snapshot() => calls == null ? Array.Empty<Delegate>() : calls.ToArray();

        public void RemoveAllListeners() => calls?.Clear();
        public int GetPersistentEventCount() => 0;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke()
        {
            foreach (var c in Snapshot()) ((UnityAction)c)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0)
        {
            foreach (var c in Snapshot()) ((UnityAction<T0>)c)(arg0);
        }
    }
}
