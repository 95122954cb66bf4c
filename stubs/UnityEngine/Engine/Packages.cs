// Stand-in for the Unity engine: smaller engine namespaces and packages (profiling, assertions, URP camera data, mathematics).
using System;
using System.Collections.Generic;

// 005 imports these five namespaces and uses nothing in them: each holds one engine type, without members.
namespace UnityEngine.Sprites
{
    public static class DataUtility { }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object { }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.Profiling
{
    public static class Profiler { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Rendering
{
    /// <summary>A post-processing volume: turned on and off; draws nothing.</summary>
    public class Volume : MonoBehaviour { }
}

namespace UnityEngine.Rendering.Universal
{
    public enum CameraRenderType { Base, Overlay }

    /// <summary>The render pipeline's per-camera data: holds its values.</summary>
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public CameraRenderType renderType { get; set; }
        public List<Camera> cameraStack { get; } = new List<Camera>();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }
}

namespace Unity.Profiling
{
    public enum ProfilerRecorderOptions { Default = 24 }

    public readonly struct ProfilerCategory
    {
        readonly string m_Name;
        ProfilerCategory(string name) { m_Name = name; }
        public static ProfilerCategory Render => new ProfilerCategory("Render");
        public static ProfilerCategory Memory => new ProfilerCategory("Memory");
        public static ProfilerCategory Internal => new ProfilerCategory("Internal");
        public override string ToString() => m_Name;
    }

    public struct ProfilerRecorderSample
    {
        public long Value { get; internal set; }
    }

    /// <summary>Memory counters read the runtime's GC figures, the main thread its frame time; render counters read 0 (nothing is drawn).</summary>
    public struct ProfilerRecorder : IDisposable
    {
        string m_Stat;
        int m_Capacity;

        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName, int capacity = 1, ProfilerRecorderOptions options = ProfilerRecorderOptions.Default)
            => new ProfilerRecorder { m_Stat = statName, m_Capacity = capacity };

        long Read()
        {
            switch (m_Stat)
            {
                case "System Used Memory": return Environment.WorkingSet;
                case "GC Reserved Memory": case "Total Reserved Memory": return GC.GetGCMemoryInfo().HeapSizeBytes;
                case "Main Thread": return (long)(UnityEngine.Time.unscaledDeltaTime * 1e9);
                default: return 0;
            }
        }

        public int Capacity => m_Stat == null ? 0 : m_Capacity;
        public long LastValue => Read();
        public void CopyTo(List<ProfilerRecorderSample> outSamples, bool reset = false)
        {
            outSamples.Clear();
            for (int i = 0; i < Capacity; i++) outSamples.Add(new ProfilerRecorderSample { Value = Read() });
        }
        public void Dispose() { m_Stat = null; }
    }
}

#pragma warning disable CS8981 // the package's own lower-case name
namespace Unity.Mathematics
{
    public static class math
    {
        public const float PI = (float)Math.PI;
    }
}
