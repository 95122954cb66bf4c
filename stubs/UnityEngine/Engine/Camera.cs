// Stand-in for the Unity engine: Camera, Light and Canvas hold their values and draw nothing; the projections compute.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_Cameras = new List<Camera>();

        public static Camera main => s_Cameras.FirstOrDefault(c => c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) ?? s_Cameras.FirstOrDefault(c => c && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");

        void OnEnable() { if (!s_Cameras.Contains(this)) s_Cameras.Add(this); }
        void OnDisable() { s_Cameras.Remove(this); }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public int targetDisplay { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect { get => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); set => rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect { get => m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => m_Aspect = value; }
        float? m_Aspect;
        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var m = Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix;
                return m;
            }
        }
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix
        {
            get => m_Projection ?? (orthographic
                ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
                : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane));
            set => m_Projection = value;
        }
        Matrix4x4? m_Projection;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -view.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var ndc = new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, 0f);
            var invProj = projectionMatrix.inverse;
            // point at distance position.z in front of the camera
            var nearP = invProj.MultiplyPoint(new Vector3(ndc.x, ndc.y, -1f));
            var farP = invProj.MultiplyPoint(new Vector3(ndc.x, ndc.y, 1f));
            var dir = farP - nearP;
            Vector3 viewPoint;
            if (orthographic) viewPoint = new Vector3(nearP.x, nearP.y, -position.z);
            else viewPoint = dir.z != 0f ? nearP + dir * ((-position.z - nearP.z) / dir.z) : nearP;
            return cameraToWorldMatrix.MultiplyPoint3x4(viewPoint);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var pr = pixelRect;
            return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ScreenToViewportPoint(Vector3 position) { var pr = pixelRect; return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z); }
        public Ray ViewportPointToRay(Vector3 pos)
        {
            var a = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            var b = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane + 1f));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(ScreenToViewportPoint(pos));

        public bool forceIntoRenderTexture { get; set; }
        public void Reset()
        {
            fieldOfView = 60f; nearClipPlane = 0.3f; farClipPlane = 1000f; orthographic = false; orthographicSize = 5f; depth = 0f;
            clearFlags = CameraClearFlags.Skybox; rect = new Rect(0f, 0f, 1f, 1f); targetTexture = null; m_Aspect = null; m_Projection = null;
        }

        public void Render() { }
    }

    /// <summary>
    /// Has no members here; Unity's Light has color, intensity, range, type and more.
    /// </summary>
    public sealed class Light : Behaviour
    {
    }

    /// <summary>A root canvas is the size of the screen.</summary>
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public int targetDisplay { get; set; }

        internal override void OnAttached()
        {
            var rt = gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
            // Sized once, when the component is added, whatever the renderMode. In Unity a
            // screen-space root canvas keeps following the screen size.
            if (transform.parent == null) rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        float m_Alpha = 1f;
        public void SetColor(Color color) => m_Color = color;
        public Color GetColor() => m_Color;
        /// <summary>
        /// Nothing reads the alpha back in this stub; Unity's CanvasRenderer also has GetAlpha.
        /// </summary>
        public void SetAlpha(float alpha) => m_Alpha = alpha;
    }

    /// <summary>Screen/rectangle conversions for overlay canvases and cameras.</summary>
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local)) return false;
            return rect.rect.Contains(local);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float dist;
            if (!plane.Raycast(ray, out dist))
            {
                if (cam != null) return false;
                dist = 0f;
            }
            worldPoint = ray.GetPoint(dist);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos) =>
            cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
    }
}
