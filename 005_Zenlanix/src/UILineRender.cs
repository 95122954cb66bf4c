/*
 * Draws a polyline of grid-unit points as a thick ribbon mesh inside a UI rect. OnPopulateMesh
 * scales each point by the rect size divided by the attached grid's size. It emits a pair of
 * vertices per point, offset across the line by half the thickness, then stitches consecutive
 * pairs into quads.
 */
using System.Collections.Generic;
using FSXMath;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

// ReSharper disable once CheckNamespace

public class UILineRender : Graphic
{
    [SerializeField] private UIGridRenderer _gridRenderer;
    private float _thickness;
    private float _width;
    private float _height;
    private float _unitWidth;
    private float _unitHeight;
    public float Thickness
    {
        private get => _thickness;
        set => _thickness = value;
    }
    public int ContainingShotGroupID;
    public List<Vector2> RangedPoints = new();
    public Vector3[] RawPoints = new Vector3[0];

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        if (vh == null || RangedPoints == null || _gridRenderer == null)
            return;

        vh.Clear();
        _width = rectTransform.rect.width;
        _height = rectTransform.rect.height;
       
        var size = _gridRenderer.GridSize;
        // A zero grid dimension leaves the unit size at its previous value; for example, a width
        // of 400 over 8 columns gives 50, so a point at x 2 lands at 100.
        if(size.x != 0)
            _unitWidth = _width / size.x;
        if(size.y != 0)
            _unitHeight = _height / size.y;

        float angle = 0;
        for (int i = 0; i < RangedPoints.Count; i++)
        {
            Vector2 point = RangedPoints[i];

            if (i < RangedPoints.Count - 1)
            {
                // Adding 90 turns the segment heading into its normal: from (0,0) to (1,1) the
                // heading is 45, so the vertices spread along 135. The last point keeps the
                // previous segment's angle.
                angle = GetAngle(RangedPoints[i], RangedPoints[i + 1]) + 90f;
            }

            DrawVerticesForPoint(point, vh, angle);
        }

        for (int i = 0; i < RangedPoints.Count - 1; i++)
        {
            // Point i owns vertices 2i and 2i+1; the two triangles join them with the pair
            // belonging to point i+1.
            int index = i * 2;
            vh.AddTriangle(index, index + 1, index + 3);
            vh.AddTriangle(index + 3, index + 2, index);
        }
    }

    public void SetGridRenderer(UIGridRenderer gridRenderer)
    {
        _gridRenderer = gridRenderer;
    }

    public void ConvertUnitsTo(UnitSystem unitSystem)
    {
        // Converts RawPoints in place; RangedPoints, which the mesh uses, are left untouched.
        if (unitSystem == UnitSystem.Imperial && RawPoints != null)
        {
            for (int i = 0; i < RawPoints.Length; i++)
            {
                RawPoints[i] = new(
                    UnitConversion.M2YDS(RawPoints[i].x),
                    UnitConversion.M2YDS(RawPoints[i].y),
                    UnitConversion.M2YDS(RawPoints[i].z)
                );
            }
        }
    }

    private void DrawVerticesForPoint(Vector2 point, VertexHelper vh, float angle)
    {
        UIVertex vertex = UIVertex.simpleVert;
        vertex.color = color;

        vertex.position = Quaternion.Euler(0, 0, angle) * new Vector3(-_thickness * .5f, 0);
        vertex.position += new Vector3(_unitWidth * point.x, _unitHeight * point.y);
        vh.AddVert(vertex);

        vertex.position = Quaternion.Euler(0, 0, angle) * new Vector3(_thickness * .5f, 0);
        vertex.position += new Vector3(_unitWidth * point.x, _unitHeight * point.y);
        vh.AddVert(vertex);
    }

    private float GetAngle(Vector2 from, Vector2 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }
}
