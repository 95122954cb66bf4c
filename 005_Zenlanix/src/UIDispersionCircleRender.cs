/*
 * Draws a closed polyline of grid-unit points as quads of the given thickness, scaled to the rect
 * by the grid size passed to DrawCircle. A segment is made transparent when its start point lies
 * at grid y 0 or 6. It is also made transparent when that point, after scaling, lies within 0.01
 * of the rect's edges. So the line vanishes where it runs along the graph border.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDispersionCircleRender : Graphic
{
    List<Vector2> _points = new ();
    float _thickness = 1f;
    Color _color = Color.white;
    private Vector2Int _containerSize;
    public Vector3[] _rawPoints;

    private const int MaxGridBoundY = 6;
    private const float Tolerance = 0.01f;
    
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        
        float widthScale = rectTransform.rect.width / _containerSize.x;
        float heightScale = rectTransform.rect.height / _containerSize.y;

        for (var i = 0; i < _points.Count; i++)
        {
            // This is checked on the unscaled grid value, so a point at (3, 6) is hidden whatever
            // the rect size.
            bool shouldZeroOut = Mathf.Approximately(_points[i].y, 0.0f) 
                                 || Mathf.Approximately(_points[i].y, MaxGridBoundY);
                
            var scaledPoint = new Vector2(_points[i].x * widthScale, _points[i].y * heightScale);
            var nextPoint = _points[(i + 1) % _points.Count];
            var scaledNextPoint = new Vector2(nextPoint.x * widthScale, nextPoint.y * heightScale);

            var direction = (scaledNextPoint - scaledPoint).normalized;
            var perpendicular = new Vector2(-direction.y, direction.x) * _thickness * 0.5f;

            Vector2 v1 = scaledPoint - perpendicular;
            Vector2 v2 = scaledPoint + perpendicular;
            Vector2 v3 = scaledNextPoint + perpendicular;
            Vector2 v4 = scaledNextPoint - perpendicular;

            // Only the start point is tested. A segment running from inside onto the border stays
            // visible, and the segment leaving the border is hidden.
            Color quadColor = (IsPointOnBoundary(scaledPoint) || shouldZeroOut
                ? new Color(_color.r, _color.g, _color.b, 0)
                : _color);
                
            AddQuad(vh, v1, v2, v3, v4, quadColor);
        }
    }

    /// <summary>
    /// Adds four vertices in order v1 to v4 and two triangles that share the v1–v3 diagonal.
    /// Indices are offset by the current vertex count, so each quad uses its own vertices.
    /// </summary>
    private void AddQuad(VertexHelper vh, Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4, Color quadColor)
    {
        int startIndex = vh.currentVertCount;

        var vert = UIVertex.simpleVert;
        vert.color = quadColor;

        vert.position = v1;
        vh.AddVert(vert);
        vert.position = v2;
        vh.AddVert(vert);
        vert.position = v3;
        vh.AddVert(vert);
        vert.position = v4;
        vh.AddVert(vert);

        vh.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
        vh.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
    }

    private bool IsPointOnBoundary(Vector2 point)
    {
        return (Mathf.Abs(point.x) <= Tolerance || Mathf.Abs(point.y) <= Tolerance ||
                Mathf.Abs(point.x - rectTransform.rect.width) <= Tolerance ||
                Mathf.Abs(point.y - rectTransform.rect.height) <= Tolerance);
    }

    public void DrawCircle(List<Vector2> newPoints, float newThickness, Color newColor, Vector2Int gridSize)
    {
        _points = newPoints;
        _thickness = newThickness;
        _color = newColor;
        _containerSize = gridSize;

        SetAllDirty();
    }
}
