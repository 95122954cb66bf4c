// Stand-in for the Unity engine: physics components hold their values; nothing is simulated. GUI (immediate mode) draws nothing.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float angularDrag { get; set; } = 0.05f;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider { }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = Array.Empty<Vector2>();
    }

    /// <summary>Nothing collides here, so none is ever made; the type is for the scripts' collision messages.</summary>
    public class Collision
    {
        public GameObject gameObject => null;
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            fontSize = other.fontSize;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle textArea { get; set; } = new GUIStyle();
    }

    /// <summary>Immediate-mode GUI: nothing is drawn.</summary>
    public static class GUI
    {
        public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
        public static Color backgroundColor { get; set; } = Color.white;
        public static string TextArea(Rect position, string text, GUIStyle style) => text;
    }

    /// <summary>The clipboard is kept in memory.</summary>
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
