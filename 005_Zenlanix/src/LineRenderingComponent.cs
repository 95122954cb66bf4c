// One pooled shot tracer line (LineRenderingSystem, ShotViewModel); it wraps the LineRenderer that draws it.
using UnityEngine;

/// <summary>
/// A tracer line that the line pool shows and hides. The visible layer is the one set in the
/// inspector; hiding it from that layer puts it back on the layer it started on.
/// </summary>
public class LineRenderingComponent : MonoBehaviour, IPoolable
{
    [SerializeField] private LineRenderer _lineRenderer;
    [SerializeField] private int _visibleLayer;

    private int _startLayer;

    private void Awake()
    {
        _startLayer = gameObject.layer;
    }

    public LineRenderer GetLineRenderer()
    {
        if (_lineRenderer == null)
        {
            _lineRenderer = GetComponent<LineRenderer>();
        }

        return _lineRenderer;
    }

    /// <summary>
    /// Sets the width along the line. With applyToEndWidths the start and end widths take the
    /// curve's first and last values too, so the line keeps exactly the curve's width.
    /// </summary>
    public void SetWidthCurve(AnimationCurve widthCurve, bool applyToEndWidths = false)
    {
        var lineRenderer = GetLineRenderer();
        if (lineRenderer == null || widthCurve == null)
            return;

        lineRenderer.widthCurve = widthCurve;

        if (applyToEndWidths)
        {
            lineRenderer.startWidth = widthCurve.Evaluate(0f);
            lineRenderer.endWidth = widthCurve.Evaluate(1f);
        }
    }

    public void SetToVisibleLayer(bool isVisible)
    {
        gameObject.layer = isVisible ? _visibleLayer : _startLayer;
    }

    public void SetGameObjectActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void InitializePooledObject(bool isObjectActive)
    {
        gameObject.SetActive(isObjectActive);
    }

    public Transform GetTransform()
    {
        return transform;
    }
}
