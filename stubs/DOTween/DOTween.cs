// Stand-in for DOTween (DG.Tweening): the DOTween class (To, the per-frame update of live tweens) and Core's getter/setter delegates.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.BeforeUpdate += Update;
        }

        internal static void Add(Tween tween) => tweens.Add(tween);

        // Advances every live tween by Time.deltaTime; tweens made during this pass start next frame.
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
                tween.Advance(dt);
            tweens.RemoveAll(t => !t.active);
        }

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Create<float>(null, () => getter(), v => setter(v), endValue, duration,
                (a, b, f) => a + (b - a) * f);
        }
    }
}
