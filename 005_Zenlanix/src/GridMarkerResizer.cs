/*
 * Sets a layout group's spacing from the rect's width or height whenever the rect resizes. The
 * size is divided by one less than the number of children.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridMarkerResizer : MonoBehaviour
{
    [SerializeField] 
    private HorizontalOrVerticalLayoutGroup _layoutGroup;
    [SerializeField]
    private RectTransform _rectTransform;
    [SerializeField]
    private Orientation _orientation;

    private enum Orientation
    {
        Horizontal,
        Vertical
    }

    private void OnRectTransformDimensionsChange()
    {
        if (_orientation == Orientation.Horizontal)
        {
            // For example, five children in a 400-unit-wide rect make four gaps, so spacing
            // becomes 100.
            _layoutGroup.spacing = _rectTransform.rect.width / (_rectTransform.childCount - 1);
        }
        else
        {
            _layoutGroup.spacing = _rectTransform.rect.height / (_rectTransform.childCount - 1);
        }
    }
}
