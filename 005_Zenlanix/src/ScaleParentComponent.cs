/*
 * Resizes a parent RectTransform to fit a child whenever this object's rect dimensions change.
 * Each enabled axis becomes the child's size plus an offset, capped at a maximum, and a disabled
 * axis keeps its current sizeDelta.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScaleParentComponent : UIBehaviour
{
    [SerializeField] private bool scaleHeight;
    [SerializeField] private bool scaleWidth;
    [SerializeField] private RectTransform parentRectTransform;
    [SerializeField] private RectTransform childRectTransform;
    [SerializeField] private float heightOffset;
    [SerializeField] private float widthOffset;
    [SerializeField] private float maxHeight = 10000;
    [SerializeField] private float maxWidth = 10000;

    protected override void OnRectTransformDimensionsChange()
    {
        if (scaleHeight)
        {
            // A child 300 high with heightOffset 20 gives 320; with maxHeight 250 it gives 250.
            var height = Mathf.Min(childRectTransform.rect.height + heightOffset, maxHeight);
            // Only the y of sizeDelta changes here, so the width step below keeps this height.
            parentRectTransform.sizeDelta = new Vector2(parentRectTransform.sizeDelta.x, height);
        }

        if (scaleWidth)
        {
            float width = Mathf.Min(childRectTransform.rect.width + widthOffset, maxWidth);
            parentRectTransform.sizeDelta = new Vector2(width, parentRectTransform.sizeDelta.y);
        }
    }
}
