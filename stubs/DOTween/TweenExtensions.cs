// Stand-in for DOTween (DG.Tweening): TweenSettingsExtensions (SetLoops, SetDelay, OnStart, OnComplete) and TweenExtensions (Kill, IsPlaying).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.delay = delay;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Kill(true) first sends the tween to its end and fires onComplete; onKill fires either way.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            t.Kill(complete);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.IsPlayingInternal;
        }
    }
}
