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

#pragma warning disable CS8981 // the package's own lower-case name
namespace Unity.Mathematics
{
    public static class math
    {
        public const float PI = (float)Math.PI;
    }
}
