// Stand-in for the Unity engine: Random, AnimationCurve, Keyframe, Gradient.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed = Environment.TickCount, s_Draws;

        /// <summary>
        /// NextDouble stays below 1, so value never reaches 1 and Range(float, float) never returns
        /// its max here. In Unity both ends are inclusive.
        /// </summary>
        static double Next() { s_Draws++; return s_Rng.NextDouble(); }

        public static float value => (float)Next();
        /// <summary>min inclusive, max inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Next() * (maxInclusive - minInclusive);
        /// <summary>min inclusive, max exclusive (min when equal).</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            s_Draws++;
            return s_Rng.Next(minInclusive, maxExclusive);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; inWeight = outWeight = 1f / 3f; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys;

        public AnimationCurve() { m_Keys = new List<Keyframe>(); }
        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToList(); }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Keys.Any(k => k.time == key.time)) return -1;
            m_Keys.Add(key);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            return m_Keys.IndexOf(key);
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            if (m_Keys.Count == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[m_Keys.Count - 1].time) return m_Keys[m_Keys.Count - 1].value;
            int i = 0;
            while (time > m_Keys[i + 1].time) i++;
            var a = m_Keys[i]; var b = m_Keys[i + 1];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt;
            // cubic Hermite
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
            float m0 = float.IsInfinity(a.outTangent) ? 0f : a.outTangent, m1 = float.IsInfinity(b.inTangent) ? 0f : b.inTangent;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return h00 * a.value + h10 * dt * m0 + h01 * b.value + h11 * dt * m1;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys { get => m_ColorKeys; set => m_ColorKeys = value.OrderBy(k => k.time).ToArray(); }
        public GradientAlphaKey[] alphaKeys { get => m_AlphaKeys; set => m_AlphaKeys = value.OrderBy(k => k.time).ToArray(); }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }
}
