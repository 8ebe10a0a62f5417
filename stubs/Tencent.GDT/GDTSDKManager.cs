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
