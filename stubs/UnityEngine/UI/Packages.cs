// Stand-in for the Unity engine's UI packages: Cinemachine virtual cameras (values held, no camera is driven),
// Vector Graphics' SVGImage (holds its sprite; nothing is drawn) and Unity Gaming Services analytics
// (events are recorded locally in the log; nothing is sent).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;
        public Vector2 LensShift;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority = 10;
        public Transform LookAt;
        public Transform Follow;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f, OrthographicSize = 5f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }
}

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public static bool IsNaN(this Vector3 v)
        {
            return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
        }
    }
}

namespace Unity.VectorGraphics
{
    public class SVGImage : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        /// <summary>Nothing to reach: initialization completes at once.</summary>
        public static Task InitializeAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Analytics
{
    public interface IAnalyticsService
    {
        void CustomData(string eventName);
        void CustomData(string eventName, IDictionary<string, object> eventParams);
    }

    /// <summary>Records each event locally (in the log) and sends nothing.</summary>
    public sealed class AnalyticsService : IAnalyticsService
    {
        public static IAnalyticsService Instance { get; } = new AnalyticsService();

        public void CustomData(string eventName) => CustomData(eventName, null);

        public void CustomData(string eventName, IDictionary<string, object> eventParams)
        {
            var fields = eventParams == null ? "" : " " + string.Join(", ", eventParams.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Analytics] " + eventName + fields + " (recorded locally, not sent)");
        }
    }
}
