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

    /// <summary>The clipboard is kept in memory.</summary>
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
