/*
 * Draws a ring around a center point given in grid units. It places 36 vertices on an outer circle
 * of radius plus half the thickness and 36 on an inner circle of radius minus half the thickness,
 * then joins them with triangles. DrawEndpoint stores the center, radius, thickness, color and
 * grid size and marks the graphic dirty. The mesh is then rebuilt from the rect's current size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEndpointRender : Graphic
{
    float _radius;
    float _thickness;
    Color _color;
    Vector2 _centerPos;
    Vector2Int _containerSize;

    // Container size
    float _width, _height;

    // Grid width and height values per unit of the graph
    float _unitWidth, _unitHeight;

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();

        int verticesInCircle = 36;
        // 36 vertices give a step of 10 degrees.
        float degreePerVariable = 360.0f / verticesInCircle;
        float degreeVariable = 0;

        _width = rectTransform.rect.width;
        _height = rectTransform.rect.height;

        var localContainerSize = _containerSize;

        // A zero grid dimension keeps the previous unit size (zero before any nonzero one) instead
        // of dividing by zero.
        if (localContainerSize.x != 0)
        {
            _unitWidth = _width / localContainerSize.x;
        }

        if (localContainerSize.y != 0)
        {
            _unitHeight = _height / localContainerSize.y;
        }

        UIVertex vert = UIVertex.simpleVert;
        // This is the Graphic color, which DrawEndpoint sets equal to the stored color.
        vert.color = color;

        Vector2 scaledCenterPos = _centerPos;
        scaledCenterPos.x *= _unitWidth;
        // For example, a 10 x 6 grid on a 500 x 300 rect puts a center of (2, 3) at (100, 150).
        scaledCenterPos.y *= _unitHeight;

        for (int i = 0; i < verticesInCircle; i++)
        {
            float x = scaledCenterPos.x + (_radius + _thickness * 0.5f) * Mathf.Cos(Mathf.Deg2Rad * degreeVariable);
            float y = scaledCenterPos.y + (_radius + _thickness * 0.5f) * Mathf.Sin(Mathf.Deg2Rad * degreeVariable);

            vert.position = new Vector3(x, y);
            vh.AddVert(vert);

            degreeVariable += degreePerVariable;
        }

        degreeVariable = 0;
        for (int i = 0; i < verticesInCircle; i++)
        {
            float x = scaledCenterPos.x + (_radius - _thickness * 0.5f) * Mathf.Cos(Mathf.Deg2Rad * degreeVariable);
            float y = scaledCenterPos.y + (_radius - _thickness * 0.5f) * Mathf.Sin(Mathf.Deg2Rad * degreeVariable); ;

            vert.position = new Vector3(x, y);
            vh.AddVert(vert);

            degreeVariable += degreePerVariable;
        }

        // Two triangles per segment join each outer vertex pair to the matching inner pair,
        // so only the band between the two circles is filled.
        for (int i = 0; i < verticesInCircle; i++)
        {
            // Indices 0 to 35 are outer vertices and 36 to 71 are inner vertices. The modulo joins
            // segment 35 back to 0.
            int next = (i + 1) % verticesInCircle;
            vh.AddTriangle(i, next, verticesInCircle + i);
            vh.AddTriangle(next, verticesInCircle + next, verticesInCircle + i);
        }
    }

    public void DrawEndpoint(float centerX, float centerY, float circleRadius, float circleThickness, Color circleColor, Vector2Int gridSize)
    {
        _centerPos = new Vector2(centerX, centerY);

        _containerSize = gridSize;
        _radius = circleRadius;
        _thickness = circleThickness;
        color = _color = circleColor;

        SetAllDirty();
    }
}
