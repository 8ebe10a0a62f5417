// Stand-in for UnityEngine.Video (VideoModule): VideoPlayer, VideoClip, VideoSource. Nothing is drawn; playback is timed by Time.time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public sealed class VideoClip : Object
    {
        double lengthValue = 1;
        double frameRateValue = 30;

        VideoClip() { }

        public double length => lengthValue;
        public double frameRate => frameRateValue;
        public ulong frameCount => (ulong)Math.Round(lengthValue * frameRateValue);
        /// <summary>
        /// Every clip reports 1080 by 1920 here, whatever it holds, unlike Unity, which gives the
        /// clip's own pixel size.
        /// </summary>
        public uint width => 1080;
        public uint height => 1920;
        public string originalPath => name;

        // A placeholder for a missing video: lengthSeconds long (1 s by default).
        public static VideoClip CreateBlank(string name, double lengthSeconds = 1) => new VideoClip { name = name, lengthValue = lengthSeconds };
    }

    // Play prepares on the next frame (prepareCompleted, then started); when the clip's length has
    // passed, loopPointReached fires and the player either starts over (isLooping) or stops.
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        /// <summary>
        /// Never raised here, so no error is reported even where Unity would fail to load a URL.
        /// </summary>
        public event ErrorEventHandler errorReceived;

        static readonly List<VideoPlayer> active = new List<VideoPlayer>();
        static bool hooked;

        VideoClip clipValue;
        [NonSerialized] bool playing, paused, prepared, playAfterPrepare;
        [NonSerialized] double position;
        [NonSerialized] float lastTick;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.RenderTexture;
        public string url { get; set; }
        public bool isLooping { get; set; }
        /// <summary>
        /// Ignored here: playback begins only when Play is called. In Unity a player with
        /// playOnAwake set starts by itself when it wakes.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public float playbackSpeed { get; set; } = 1;

        public VideoClip clip
        {
            get => clipValue;
            set { if (!ReferenceEquals(clipValue, value)) { Stop(); clipValue = value; } }
        }

        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isPrepared => prepared;
        // A URL stands for a 1 s video here.
        public double length => source == VideoSource.VideoClip ? (clipValue != null ? clipValue.length : 0) : 1;
        public double time { get => position; set => position = Math.Max(0, value); }
        public long frame => clipValue != null ? (long)(position * clipValue.frameRate) : -1;
        public ulong frameCount => clipValue != null ? clipValue.frameCount : 0;

        bool HasContent => source == VideoSource.VideoClip ? clipValue != null : !string.IsNullOrEmpty(url);

        public void Prepare()
        {
            if (prepared || !HasContent) return;
            Track();
        }

        public void Play()
        {
            if (!HasContent) return;
            if (playing && !paused) return;
            paused = false;
            if (prepared) playing = true;
            else playAfterPrepare = true;
            Track();
        }

        public void Pause()
        {
            if (playing) paused = true;
            else if (playAfterPrepare) { playAfterPrepare = false; playing = true; paused = true; }
        }

        public void Stop()
        {
            playing = paused = prepared = playAfterPrepare = false;
            position = 0;
            active.Remove(this);
        }

        void Track()
        {
            lastTick = Time.time;
            if (!active.Contains(this)) active.Add(this);
            if (!hooked) { hooked = true; EngineLoop.BeforeUpdate += TickAll; }
        }

        static void TickAll()
        {
            foreach (var p in active.ToList()) p.Tick();
        }

        void Tick()
        {
            if (this == null) { active.Remove(this); return; }
            if (!isActiveAndEnabled) { Stop(); return; }   // a disabled player stops, as in Unity
            float now = Time.time;
            float dt = now - lastTick;
            lastTick = now;
            if (!prepared)
            {
                prepared = true;
                prepareCompleted?.Invoke(this);
                if (!playAfterPrepare) return;
                playAfterPrepare = false;
                playing = true;
                started?.Invoke(this);
                return;
            }
            if (!playing || paused) return;
            position += dt * playbackSpeed;
            double len = length;
            if (position < len) return;
            if (isLooping)
            {
                position %= Math.Max(len, 1e-6);
                loopPointReached?.Invoke(this);
            }
            else
            {
                playing = false;
                position = 0;
                active.Remove(this);
                loopPointReached?.Invoke(this);
            }
        }
    }
}
