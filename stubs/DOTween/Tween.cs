// Stand-in for DOTween (DG.Tweening): Tween, Tweener, TweenCallback, LoopType, PathType, PathMode.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear }

    public enum PathMode { Full3D }

    // A tween's clock: waits its delay, captures its start values, then plays each frame
    // (default ease OutQuad, autoKill on), firing the callbacks in DOTween's order.
    public abstract class Tween
    {
        public TweenCallback onUpdate;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        internal TweenCallback onStart;

        internal float duration;
        internal float delay;
        internal int loops = 1;          // -1 = infinite
        internal LoopType loopType = LoopType.Restart;

        readonly UnityEngine.Object target;  // null for DOTween.To
        readonly bool hasTarget;
        internal bool active = true;     // false once killed
        bool playing = true;
        bool started;
        bool completed;
        float delayElapsed;
        float position;                  // time played, over all loops

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            DOTween.Add(this);
        }

        // Captures the start values (called once, when the tween actually starts).
        internal abstract void Startup();

        // Sets the target to the eased fraction f of the way from start to end.
        internal abstract void Apply(float f);

        internal bool IsPlayingInternal => active && playing;

        internal void Advance(float dt)
        {
            if (!active) return;
            if (hasTarget && target == null) { active = false; playing = false; return; } // target destroyed: killed silently
            if (!playing) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            if (!started)
            {
                if (!SafeStartup()) return;
                Call(onStart);
                if (!active || !playing) return;
            }
            position += dt;
            bool done = loops >= 0 && (duration <= 0 || position >= duration * loops);
            if (done) position = duration * loops;
            if (!SafeApply()) return;
            Call(onUpdate);
            if (done && active) Finish();
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !completed && loops >= 0)
            {
                if (!started && !SafeStartup()) return;
                position = duration * loops;
                if (!SafeApply()) return;
                completed = true;
                playing = false;
                Call(onComplete);
            }
            active = false;
            playing = false;
            Call(onKill);
        }

        void Finish()
        {
            completed = true;
            playing = false;
            Call(onComplete);
            Kill(false); // autoKill
        }

        bool SafeStartup()
        {
            started = true;
            try { Startup(); return true; }
            catch (Exception e) { Drop(e); return false; }
        }

        bool SafeApply()
        {
            try { Apply(Ease(Fraction())); return true; }
            catch (Exception e) { Drop(e); return false; }
        }

        // An error while reading or setting the target kills the tween (silently if the target is gone).
        void Drop(Exception e)
        {
            active = false;
            playing = false;
            if (!(hasTarget && target == null))
                Debug.LogWarning("DOTween: a tween was killed because its target could not be set: " + e);
        }

        // Un-eased fraction of the current loop, reversed on Yoyo's backward loops.
        float Fraction()
        {
            if (duration <= 0)
                return loopType == LoopType.Yoyo && loops >= 0 && loops % 2 == 0 ? 0f : 1f;
            int loop = (int)(position / duration);
            float t = position / duration - loop;
            if (loop > 0 && t <= 0f) { loop--; t = 1f; }
            if (t > 1f) t = 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            return t;
        }

        // OutQuad, DOTween's default ease.
        static float Ease(float t) => 1f - (1f - t) * (1f - t);

        // Like DOTween's safe mode: an error inside a callback is logged and the tween goes on.
        static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e); }
        }
    }

    // A tween between two values, reached through a getter and a setter.
    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
            : base(target, duration)
        {
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup();

        internal override void Apply(float f) => apply(f);

        internal static Tweener Create<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = getter(), f => setter(lerp(start, endValue, f)));
        }
    }
}
