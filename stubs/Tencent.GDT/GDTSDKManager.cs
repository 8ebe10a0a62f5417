// Stand-in for the GDT ad SDK: GDTSDKManager, AdError, AdSize and the frame scheduler the ads use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tencent.GDT
{
    public static class GDTSDKManager
    {
        internal static bool Initialized;

        public static void Init(string appId)
        {
            Initialized = true;
            Console.WriteLine("[GDT] Init appId=" + appId);
        }
    }

    public class AdError
    {
        private readonly int code;
        private readonly string msg;

        public AdError(int code, string msg)
        {
            this.code = code;
            this.msg = msg;
        }

        public int GetErrorCode() { return code; }
        public string GetErrorMsg() { return msg; }
    }

    public class AdSize
    {
        internal readonly int Width;
        internal readonly int Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    // What the video ads share: the listener, the mute flag, and one show for each load, with their
    // callbacks logged and run on later frames.
    public abstract class VideoAd<TListener> where TListener : class
    {
        private readonly string kind;
        protected readonly string posId;
        private TListener listener;
        private bool muted;
        private bool loading;
        private bool loaded;

        protected VideoAd(string kind, string posId)
        {
            this.kind = kind;
            this.posId = posId;
        }

        public void SetListener(TListener listener)
        {
            this.listener = listener;
        }

        public void SetVideoMuted(bool muted)
        {
            this.muted = muted;
        }

        // Nothing is paid for, so the ad reports the lowest level.
        public string GetECPMLevel()
        {
            return "0";
        }

        protected abstract void OnError(TListener listener, AdError error);

        // A load succeeds on the next frame and runs the loaded callbacks then.
        protected void Load(System.Action onLoaded)
        {
            if (loading) return;
            if (!GDTSDKManager.Initialized)
            {
                AdFrames.Later(() => Error(4001, "SDK not initialized"));
                return;
            }
            loading = true;
            AdFrames.Later(() =>
            {
                loading = false;
                loaded = true;
                onLoaded();
            });
        }

        // A show needs a load of its own; the steps run one a frame.
        protected void Show(params System.Action[] steps)
        {
            if (!loaded)
            {
                AdFrames.Later(() => Error(5002, "ad not loaded"));
                return;
            }
            loaded = false;
            AdFrames.Log(kind, posId, "show" + (muted ? " (muted)" : ""));
            AdFrames.Sequence(steps);
        }

        private void Error(int code, string msg)
        {
            Call("OnError " + code + " " + msg, l => OnError(l, new AdError(code, msg)));
        }

        protected void Call(string name, System.Action<TListener> callback)
        {
            AdFrames.Log(kind, posId, name);
            if (listener != null) callback(listener);
        }
    }

    // Runs actions at the start of the next frame.
    internal static class AdFrames
    {
        public static void Later(Action action) => EngineLoop.NextFrame(action);

        // Runs the steps one a frame, in order.
        public static void Sequence(params Action[] steps)
        {
            Chain(steps, 0);
        }

        static void Chain(Action[] steps, int index)
        {
            if (index >= steps.Length) return;
            Later(() =>
            {
                Chain(steps, index + 1); // queued first so a throwing callback does not stop the ad
                steps[index]();
            });
        }

        public static void Log(string ad, string posId, string callback)
        {
            Console.WriteLine("[GDT] " + ad + "(" + posId + ") " + callback);
        }
    }
}
