// Stand-in for DOTween: the DOTween and DOVirtual entry points (generic To tweens, sequences, kill by id or target, eased values).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, v => v, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v, v => v, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, v => v, v => v, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        /// <summary>A tween of a value that lives only in the setter: from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float value = startValue;
            var tween = To(() => value, v => { value = v; setter(v); }, endValue, duration);
            tween.SetStartValue(startValue);
            return tween;
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills every tween with this id or target; gives how many were killed.</summary>
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);
    }

    public static class DOVirtual
    {
        /// <summary>The value between from and to at lifetimePercentage (0 to 1) of the given ease.</summary>
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
            => from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage);
    }
}
