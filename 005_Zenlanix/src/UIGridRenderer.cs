// The grid that UILineRender's lines are laid on; GridSize is the number of cells on each axis (UILineRender).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws GridSize.x by GridSize.y cells over its rect as lines of the given thickness.
/// </summary>
public class UIGridRenderer : Graphic
{
    [SerializeField] private Vector2Int _gridSize = new Vector2Int(1, 1);
    [SerializeField] private float _thickness = 1f;

    public Vector2Int GridSize
    {
        get => _gridSize;
        set
        {
            _gridSize = value;
            SetVerticesDirty();
        }
    }

    public float Thickness
    {
        get => _thickness;
        set
        {
            _thickness = value;
            SetVerticesDirty();
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();

        if (_gridSize.x <= 0 || _gridSize.y <= 0)
            return;

        var rect = rectTransform.rect;
        var cellWidth = rect.width / _gridSize.x;
        var cellHeight = rect.height / _gridSize.y;

        // One vertical line per column edge and one horizontal line per row edge.
        for (int x = 0; x <= _gridSize.x; x++)
        {
            var xPos = rect.xMin + x * cellWidth;
            AddQuad(vh, new Vector2(xPos - _thickness * .5f, rect.yMin), new Vector2(xPos + _thickness * .5f, rect.yMax));
        }

        for (int y = 0; y <= _gridSize.y; y++)
        {
            var yPos = rect.yMin + y * cellHeight;
            AddQuad(vh, new Vector2(rect.xMin, yPos - _thickness * .5f), new Vector2(rect.xMax, yPos + _thickness * .5f));
        }
    }

    private void AddQuad(VertexHelper vh, Vector2 min, Vector2 max)
    {
        int index = vh.currentVertCount;
        UIVertex vertex = UIVertex.simpleVert;
        vertex.color = color;

        vertex.position = new Vector3(min.x, min.y);
        vh.AddVert(vertex);
        vertex.position = new Vector3(min.x, max.y);
        vh.AddVert(vertex);
        vertex.position = new Vector3(max.x, max.y);
        vh.AddVert(vertex);
        vertex.position = new Vector3(max.x, min.y);
        vh.AddVert(vertex);

        vh.AddTriangle(index, index + 1, index + 2);
        vh.AddTriangle(index + 2, index + 3, index);
    }
}
