// Stand-in for the Unity engine: smaller engine namespaces and packages (profiling, assertions, URP camera data, mathematics).
using System;
using System.Collections.Generic;

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetInnerUV(Sprite sprite) => new Vector4(0f, 0f, 1f, 1f);
        public static Vector4 GetOuterUV(Sprite sprite) => new Vector4(0f, 0f, 1f, 1f);
        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
        public static Vector2 GetMinSize(Sprite sprite) => sprite == null ? Vector2.zero : new Vector2(sprite.border.x + sprite.border.z, sprite.border.y + sprite.border.w);
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
        public int spriteCount => m_Sprites.Count;
        public Sprite GetSprite(string name) => m_Sprites.TryGetValue(name, out var s) ? s : null;
        public bool CanBindTo(Sprite sprite) => sprite != null && m_Sprites.ContainsValue(sprite);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        public static long GetMonoHeapSizeLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    /// <summary>Failed assertions are logged, as in a player build.</summary>
    public static class Assert
    {
        public static bool raiseExceptions { get; set; }
        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage == null ? message : message + "\n" + userMessage);
        }
        public static void IsTrue(bool condition) => IsTrue(condition, null);
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) => IsFalse(condition, null);
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value) where T : class => IsNull(value, null);
        public static void IsNull<T>(T value, string message) where T : class { if (!(value == null || value is Object o && !o)) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T value) where T : class => IsNotNull(value, null);
        public static void IsNotNull<T>(T value, string message) where T : class { if (value == null || value is Object o && !o) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual) => AreEqual(expected, actual, null);
        public static void AreEqual<T>(T expected, T actual, string message) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual) => AreNotEqual(expected, actual, null);
        public static void AreNotEqual<T>(T expected, T actual, string message) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>A post-processing volume: holds its values.</summary>
    public class Volume : MonoBehaviour
    {
        public bool isGlobal { get; set; } = true;
        public float weight { get; set; } = 1f;
        public float priority { get; set; }
        public VolumeProfile profile { get; set; }
        public VolumeProfile sharedProfile { get; set; }
    }

    public class VolumeProfile : ScriptableObject { }
}

namespace UnityEngine.Rendering.Universal
{
    public enum CameraRenderType { Base, Overlay }

    /// <summary>The render pipeline's per-camera data: holds its values.</summary>
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public CameraRenderType renderType { get; set; }
        public List<Camera> cameraStack { get; } = new List<Camera>();
        public bool renderPostProcessing { get; set; }
        public bool renderShadows { get; set; } = true;
        public bool requiresColorTexture { get; set; }
        public bool requiresDepthTexture { get; set; }
        public LayerMask volumeLayerMask { get; set; } = 1;
        public void SetRenderer(int index) { }
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }

    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public float renderScale { get; set; } = 1f;
        public int msaaSampleCount { get; set; } = 1;
        public bool supportsHDR { get; set; }
    }
}

namespace Unity.Profiling
{
    public enum ProfilerMarkerDataUnit : byte { Undefined, TimeNanoseconds, Bytes, Count, Percent, FrequencyHz }
    [Flags] public enum ProfilerRecorderOptions { None = 0, StartImmediately = 1, KeepAliveDuringDomainReload = 2, CollectOnlyOnCurrentThread = 4, WrapAroundWhenCapacityReached = 8, SumAllSamplesInFrame = 16, GpuRecorder = 64, Default = 24 }

    public readonly struct ProfilerCategory
    {
        readonly string m_Name;
        public ProfilerCategory(string name) { m_Name = name; }
        public string Name => m_Name;
        public static ProfilerCategory Render => new ProfilerCategory("Render");
        public static ProfilerCategory Scripts => new ProfilerCategory("Scripts");
        public static ProfilerCategory Gui => new ProfilerCategory("GUI");
        public static ProfilerCategory Physics => new ProfilerCategory("Physics");
        public static ProfilerCategory Animation => new ProfilerCategory("Animation");
        public static ProfilerCategory Ai => new ProfilerCategory("AI");
        public static ProfilerCategory Audio => new ProfilerCategory("Audio");
        public static ProfilerCategory Video => new ProfilerCategory("Video");
        public static ProfilerCategory Particles => new ProfilerCategory("Particles");
        public static ProfilerCategory Lighting => new ProfilerCategory("Lighting");
        public static ProfilerCategory Network => new ProfilerCategory("Network");
        public static ProfilerCategory Loading => new ProfilerCategory("Loading");
        public static ProfilerCategory Vr => new ProfilerCategory("VR");
        public static ProfilerCategory Input => new ProfilerCategory("Input");
        public static ProfilerCategory Memory => new ProfilerCategory("Memory");
        public static ProfilerCategory VirtualTexturing => new ProfilerCategory("Virtual Texturing");
        public static ProfilerCategory Internal => new ProfilerCategory("Internal");
        public override string ToString() => m_Name;
    }

    public struct ProfilerRecorderSample
    {
        public long Value { get; internal set; }
        public long Count { get; internal set; }
    }

    /// <summary>Memory counters read the runtime's GC figures; render counters read 0 (nothing is drawn).</summary>
    public struct ProfilerRecorder : IDisposable
    {
        string m_Stat;
        int m_Capacity;
        bool m_Running;

        public ProfilerRecorder(ProfilerCategory category, string statName, int capacity = 1, ProfilerRecorderOptions options = ProfilerRecorderOptions.Default)
        {
            m_Stat = statName; m_Capacity = capacity; m_Running = (options & ProfilerRecorderOptions.StartImmediately) != 0;
        }

        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName, int capacity = 1, ProfilerRecorderOptions options = ProfilerRecorderOptions.Default)
        {
            var r = new ProfilerRecorder(category, statName, capacity, options);
            r.m_Running = true;
            return r;
        }

        long Read()
        {
            switch (m_Stat)
            {
                case "System Used Memory": return Environment.WorkingSet;
                case "GC Reserved Memory": case "Total Reserved Memory": return GC.GetGCMemoryInfo().HeapSizeBytes;
                case "GC Used Memory": case "Total Used Memory": return GC.GetTotalMemory(false);
                case "Main Thread": return (long)(UnityEngine.Time.unscaledDeltaTime * 1e9);
                default: return 0;
            }
        }

        public bool Valid => m_Stat != null;
        public bool IsRunning => m_Running;
        public int Capacity => m_Stat == null ? 0 : m_Capacity;
        public int Count => m_Running ? m_Capacity : 0;
        public long CurrentValue => Read();
        public double CurrentValueAsDouble => Read();
        public long LastValue => Read();
        public double LastValueAsDouble => Read();
        public ProfilerMarkerDataUnit UnitType => m_Stat != null && m_Stat.Contains("Memory") ? ProfilerMarkerDataUnit.Bytes : m_Stat == "Main Thread" ? ProfilerMarkerDataUnit.TimeNanoseconds : ProfilerMarkerDataUnit.Count;
        public void Start() => m_Running = true;
        public void Stop() => m_Running = false;
        public void Reset() { }
        public ProfilerRecorderSample GetSample(int index) => new ProfilerRecorderSample { Value = Read(), Count = 1 };
        public void CopyTo(List<ProfilerRecorderSample> outSamples, bool reset = false)
        {
            outSamples.Clear();
            for (int i = 0; i < Count; i++) outSamples.Add(GetSample(i));
        }
        public void Dispose() { m_Running = false; }
    }

    public readonly struct ProfilerMarker
    {
        public ProfilerMarker(string name) { }
        public ProfilerMarker(ProfilerCategory category, string name) { }
        public void Begin() { }
        public void End() { }
        public AutoScope Auto() => default;
        public readonly struct AutoScope : IDisposable { public void Dispose() { } }
    }
}

#pragma warning disable CS8981 // the package's own lower-case name
namespace Unity.Mathematics
{
    public static partial class math
    {
        public const double PI_DBL = Math.PI;
        public const float PI = (float)Math.PI;
        public const float E = (float)Math.E;
        public const float EPSILON = 1.1920929E-07f;
        public static float sqrt(float x) => (float)Math.Sqrt(x);
        public static float abs(float x) => Math.Abs(x);
        public static float min(float a, float b) => Math.Min(a, b);
        public static float max(float a, float b) => Math.Max(a, b);
        public static float clamp(float x, float a, float b) => Math.Max(a, Math.Min(b, x));
        public static float lerp(float a, float b, float t) => a + (b - a) * t;
        public static float radians(float x) => x * PI / 180f;
        public static float degrees(float x) => x * 180f / PI;
    }
}
