// Stand-in for DOTween (DG.Tweening): ShortcutExtensions (Transform DOMove/DOLocalMove(X/Y)/DOScale/DOPath, Material DOFade).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) => a + (b - a) * f;

        static float Lerp(float a, float b, float f) => a + (b - a) * f;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Create(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
        }

        // Moves only the x of localPosition; the other axes keep whatever they hold.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition.x, v =>
            {
                Vector3 p = target.localPosition;
                p.x = v;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Create(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Moves the world position along straight segments from where the transform is at the
        // start through each waypoint, at constant speed along the path (eased as a whole).
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Vector3[] points = null;
            float[] lengths = null; // distance from the first point to each point
            return new Tweener(target, duration, () =>
            {
                points = new Vector3[path.Length + 1];
                points[0] = target.position;
                path.CopyTo(points, 1);
                lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                    lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
            }, f =>
            {
                if (points.Length < 2) return;
                float total = lengths[lengths.Length - 1];
                float d = f * total;
                int i = 1;
                while (i < points.Length - 1 && lengths[i] < d) i++;
                float segment = lengths[i] - lengths[i - 1];
                float s = segment > 0 ? (d - lengths[i - 1]) / segment : 1f;
                target.position = Lerp(points[i - 1], points[i], s);
            });
        }

        // Fades the alpha of the material's main colour.
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration, Lerp);
        }
    }
}
