// A ground ellipse drawn by the LineRenderer on the same object (EllipseFactory creates it, DashedLineRenderer reads its radii).
using UnityEngine;

/// <summary>
/// Draws a closed ellipse on the ground plane: Radius.x along x, Radius.y along z. The first and
/// last points are the same, so the line is a closed loop.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class EllipseComponent : MonoBehaviour
{
    [SerializeField] private Vector2 _radius = Vector2.one;
    [SerializeField] private int _segments = 64;

    public Vector2 Radius
    {
        get => _radius;
        set
        {
            _radius = value;
            Draw();
        }
    }

    private void Start()
    {
        Draw();
    }

    private void Draw()
    {
        var line = GetComponent<LineRenderer>();
        if (line == null || _segments < 3)
            return;

        var positions = new Vector3[_segments + 1];
        for (int i = 0; i <= _segments; i++)
        {
            float angle = 2f * Mathf.PI * (i % _segments) / _segments;
            positions[i] = new Vector3(Mathf.Cos(angle) * _radius.x, 0f, Mathf.Sin(angle) * _radius.y);
        }

        line.positionCount = positions.Length;
        line.SetPositions(positions);
    }
}
