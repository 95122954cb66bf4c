// Stand-in for DOTween: the tween manager, a hidden MonoBehaviour on the Unity stand-in's frame loop that moves every playing tween each Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static TweenRunner s_Runner;

        internal static void Add(Tween tween)
        {
            s_Tweens.Add(tween);
            if (s_Runner == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<TweenRunner>();
            }
        }

        internal static void Remove(Tween tween) => s_Tweens.Remove(tween);

        internal static void Update(float scaledDelta)
        {
            foreach (var tween in s_Tweens.ToArray())
            {
                if (tween.killed || !tween.isPlaying || tween.owner != null) continue;
                try { tween.Step(scaledDelta); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.KillNow(false);
                }
            }
        }

        /// <summary>Kills the tweens whose id or target is the given object; gives how many.</summary>
        internal static int Kill(object targetOrId, bool complete)
        {
            int count = 0;
            foreach (var tween in s_Tweens.ToArray())
            {
                if (tween.killed || !(Equals(tween.id, targetOrId) || ReferenceEquals(tween.target, targetOrId))) continue;
                tween.KillNow(complete);
                count++;
            }
            return count;
        }

        internal sealed class TweenRunner : MonoBehaviour
        {
            void Update() => TweenManager.Update(Time.deltaTime);

            void OnDestroy()
            {
                if (ReferenceEquals(s_Runner, this)) s_Runner = null;
            }
        }
    }

    internal static class EaseManager
    {
        /// <summary>The eased value of t (0 to 1).</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            const float HalfPi = (float)(Math.PI / 2);
            // Eases other than these four fall back to OutQuad in this stub, while DOTween gives
            // each ease its own curve.
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutCubic: { float u = 1f - t; return 1f - u * u * u; }
                default: return 1f - (1f - t) * (1f - t); // OutQuad, the default
            }
        }
    }
}
