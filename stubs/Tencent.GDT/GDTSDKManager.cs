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

    // Runs actions at the start of the next frame; an action queued while the queue runs waits
    // for the frame after.
    internal static class AdFrames
    {
        static List<Action> pending = new List<Action>();
        static bool hooked;

        public static void Later(Action action)
        {
            if (!hooked)
            {
                EngineLoop.BeforeUpdate += Run;
                hooked = true;
            }
            pending.Add(action);
        }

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

        static void Run()
        {
            if (pending.Count == 0) return;
            List<Action> now = pending;
            pending = new List<Action>();
            foreach (Action action in now)
            {
                try { action(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }

        public static void Log(string ad, string posId, string callback)
        {
            Console.WriteLine("[GDT] " + ad + "(" + posId + ") " + callback);
        }
    }
}
