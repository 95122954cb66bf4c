// A grid layout that fits its column count and cell size to its width (DataTileBackgroundScaler reads constraintCount and cellSize).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fits as many columns of at least _minCellWidth as the width allows and stretches the cells to
/// fill the row, keeping their width to height ratio.
/// </summary>
public class AutoScaleGridLayoutGroup : GridLayoutGroup
{
    [SerializeField] private float _minCellWidth = 100f;
    [SerializeField] private float _cellAspectRatio = 1f;

    protected override void OnEnable()
    {
        base.OnEnable();
        Rescale();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        Rescale();
    }

    private void Rescale()
    {
        var rectTransform = GetComponent<RectTransform>();
        if (rectTransform == null)
            return;

        var width = rectTransform.rect.width - padding.left - padding.right;
        if (width <= 0 || _minCellWidth <= 0)
            return;

        constraintCount = Mathf.Max(1, Mathf.FloorToInt(width / _minCellWidth));
        var cellWidth = width / constraintCount;
        cellSize = new Vector2(cellWidth, cellWidth / Mathf.Max(_cellAspectRatio, 0.01f));
    }
}
