// Stand-in for the Addressables package (ResourceManager): AsyncOperationHandle, AsyncOperationHandle<T>, AsyncOperationStatus, SceneInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed,
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal readonly AsyncOp op;

        internal AsyncOperationHandle(AsyncOp op) { this.op = op; }

        public AsyncOperationStatus Status { get { return op.Status; } }
        public TObject Result { get { return op.Result is TObject t ? t : default(TObject); } }
        public bool IsDone { get { return op.IsDone; } }
        public float PercentComplete { get { return op.PercentComplete; } }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { var self = this; op.AddCompleted(value, () => value(self)); }
            remove { op.RemoveCompleted(value); }
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return new AsyncOperationHandle(handle.op);
        }
    }

    public struct AsyncOperationHandle
    {
        internal readonly AsyncOp op;

        internal AsyncOperationHandle(AsyncOp op) { this.op = op; }

        public AsyncOperationStatus Status { get { return op.Status; } }
        public object Result { get { return op.Result; } }
        public bool IsDone { get { return op.IsDone; } }
        public float PercentComplete { get { return op.PercentComplete; } }

        public event Action<AsyncOperationHandle> Completed
        {
            add { var self = this; op.AddCompleted(value, () => value(self)); }
            remove { op.RemoveCompleted(value); }
        }
    }

    // The operation behind the handles. Its step runs once a frame, from the frame after it is
    // made, until it reports done; then the Completed callbacks run. A callback added after that
    // runs on the next frame.
    internal class AsyncOp
    {
        public AsyncOperationStatus Status = AsyncOperationStatus.None;
        public object Result;
        public float PercentComplete;
        public bool IsDone;

        readonly Func<AsyncOp, bool> step;
        readonly List<KeyValuePair<Delegate, Action>> callbacks = new List<KeyValuePair<Delegate, Action>>();

        static List<AsyncOp> running = new List<AsyncOp>();
        static List<Action> later = new List<Action>();
        static bool hooked;

        public AsyncOp(Func<AsyncOp, bool> step)
        {
            this.step = step;
            Hook();
            running.Add(this);
        }

        public void Succeed(object result)
        {
            Result = result;
            Status = AsyncOperationStatus.Succeeded;
        }

        public void Fail(string why)
        {
            Status = AsyncOperationStatus.Failed;
            Debug.LogError("[Addressables] " + why);
        }

        public void AddCompleted(Delegate key, Action call)
        {
            if (key == null) return;
            if (IsDone) later.Add(call);
            else callbacks.Add(new KeyValuePair<Delegate, Action>(key, call));
        }

        public void RemoveCompleted(Delegate key)
        {
            int i = callbacks.FindLastIndex(p => p.Key == key);
            if (i >= 0) callbacks.RemoveAt(i);
        }

        static void Hook()
        {
            if (hooked) return;
            EngineLoop.BeforeUpdate += Tick;
            hooked = true;
        }

        static void Tick()
        {
            List<Action> calls = later;
            later = new List<Action>();
            foreach (Action call in calls) Run(call);

            List<AsyncOp> now = running;
            running = new List<AsyncOp>();
            foreach (AsyncOp op in now)
            {
                bool done;
                try { done = op.step(op); }
                catch (Exception e) { op.Fail(e.ToString()); done = true; }
                if (!done) { running.Add(op); continue; }
                if (op.Status == AsyncOperationStatus.Succeeded) op.PercentComplete = 1f;
                op.IsDone = true;
                foreach (var pair in op.callbacks.ToArray()) Run(pair.Value);
                op.callbacks.Clear();
            }
        }

        static void Run(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    // The result of Addressables.LoadSceneAsync.
    public struct SceneInstance
    {
    }
}
