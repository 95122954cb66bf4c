/*
 * Repositions a RectTransform so its anchored position stays at the same fraction of the canvas
 * size as in the starting layout.
 */
using Zenlanix.Tools;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class TransformAspectRatioScaler : MonoBehaviour
{
    [SerializeField]
    private float startingCanvasWidth;
    [SerializeField]
    private float startingCanvasHeight;
    [SerializeField]
    private Vector2 startingPosition;

    public void Resize(float width, float height, Vector2 offset)
    {
        // Example: a start x of 100 with offset 0 on a design 1920 wide gives a ratio of about
        // 0.052, so at width 960 the new x is 50.
        var xRatio = (startingPosition.x + offset.x) / startingCanvasWidth;
        var yRatio = (startingPosition.y + offset.y) / startingCanvasHeight;

        var xValue = width * xRatio;
        var yValue = height * yRatio;
        (transform as RectTransform).anchoredPosition = new Vector2(xValue, yValue);
    }
}
