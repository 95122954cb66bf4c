// Stand-in for DOTween: the shortcut tweens on the Unity stand-in's objects (Transform, RectTransform, CanvasGroup, Graphic, Camera) and DOKill.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static T Targeted<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }

        static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target)
            => Targeted(DOTween.To(getter, setter, endValue, duration), target);

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target)
            => Targeted(DOTween.To(getter, setter, endValue, duration), target);

        static TweenerCore<Vector2, Vector2, VectorOptions> Vector2Tween(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, object target)
            => Targeted(DOTween.To(getter, setter, endValue, duration), target);

        // ---- Transform ----

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
            => Vector3Tween(() => target.position, v => target.position = v, endValue, duration, target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Vector3Tween(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
            => Float(() => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, target);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
            => Float(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => Vector3Tween(() => target.localScale, v => target.localScale = v, endValue, duration, target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<float, float, FloatOptions> DOScaleX(this Transform target, float endValue, float duration)
            => Float(() => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, target);

        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform target, float endValue, float duration)
            => Float(() => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, target);

        /// <summary>Turns the world rotation to the given euler angles (with LocalAxisAdd: by them).</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotation(() => target.rotation, q => target.rotation = q, endValue, duration, mode, target);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotation(() => target.localRotation, q => target.localRotation = q, endValue, duration, mode, target);

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotation(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode, object target)
        {
            // LocalAxisAdd here adds endValue to the starting euler angles, unlike DOTween, which
            // turns the object about its own local axes.
            bool additive = mode == RotateMode.LocalAxisAdd;
            var tween = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration,
                q => q.eulerAngles, Quaternion.Euler,
                (a, b, t) => mode == RotateMode.Fast ? Quaternion.Slerp(Quaternion.Euler(a), Quaternion.Euler(b), t).eulerAngles : a + (b - a) * t,
                (a, b) => a + b);
            tween.SetRelative(additive);
            return Targeted(tween, target);
        }

        // ---- RectTransform ----

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => Vector2Tween(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target);

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => Float(() => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, target);

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => Float(() => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
            => Vector2Tween(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, target);

        // ---- UI ----

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => Float(() => target.alpha, a => target.alpha = a, endValue, duration, target);

        /// <summary>Moves the colour's alpha alone to endValue.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            var end = target.color;
            end.a = endValue;
            var tween = new TweenerCore<Color, Color, ColorOptions>(() => target.color, c => target.color = c, end, duration,
                c => c, c => c, (a, b, t) => { var c = target.color; c.a = a.a + (b.a - a.a) * t; return c; });
            return Targeted(tween, target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
            => Targeted(new TweenerCore<Color, Color, ColorOptions>(() => target.color, c => target.color = c, endValue, duration, c => c, c => c, (a, b, t) => a + (b - a) * t), target);

        // ---- Camera ----

        public static TweenerCore<float, float, FloatOptions> DONearClipPlane(this Camera target, float endValue, float duration)
            => Float(() => target.nearClipPlane, v => target.nearClipPlane = v, endValue, duration, target);

        // ---- kill ----

        /// <summary>Kills the tweens made on this object; gives how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);
    }
}
