/*
 * Gets a sorting order for a named layer group from a shared sorting-order source and applies it
 * to either a Canvas or a UIDocument's panel settings on the same object. Awake finds whichever of
 * the two is present. Start requests an order. SetSortingLayer gives back the old order and
 * requests a new one. OnDestroy returns the order so the source can reuse it. The source must be
 * injected before Start or SetSortingLayer runs.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

public class CanvasSortingOrderController : MonoBehaviour
{
    /// <summary>
    /// One of the group names in SortingLayer.Layers. A name that is not in that list makes the
    /// source's lookups fail.
    /// </summary>
    [SerializeField] private string _sortingLayer = SortingLayer.BOTTOM;
    
    //Basic idea is we could have either a canvas or ui document, not both
    [SerializeField] private Canvas _canvas = null;
    [SerializeField] private PanelSettings _panel = null;

    private ICanvasSortingOrderControllerDataSource _sortingLayerDataAggregator;

    /// <summary>
    /// The Canvas takes priority. The panel path is used only when no Canvas was found.
    /// </summary>
    private bool IsUsingCanvas => _canvas != null;
    public string CurrentSortingLayer => _sortingLayer;

    [Inject]
    private void Inject(ICanvasSortingOrderControllerDataSource sortingLayerDataAggregator)
    {
        _sortingLayerDataAggregator = sortingLayerDataAggregator;
    }

    public string CanvasSortingLayer =>
        _sortingLayer;

    /// <summary>
    /// Reads the Canvas directly, so it needs a Canvas to be present.
    /// </summary>
    public int CanvasSortingOrder =>
        _canvas.sortingOrder;

    public void SetSortingLayer(string sortingLayer)
    {
        if (_sortingLayer == sortingLayer)
        {
            return;
        }

        if (_sortingLayer != sortingLayer)
        {
            // The order to release is read back from the Canvas or panel, where SetSortingOrder
            // stored it. The panel's float order is cast to int to match the value that was handed
            // out.
            _sortingLayerDataAggregator.RemoveSortingLayer(
                _sortingLayer, IsUsingCanvas ? _canvas.sortingOrder : (int)_panel.sortingOrder);
        }

        _sortingLayer = sortingLayer;

        SetSortingOrder();
    }

    private void Awake()
    {
        OnValidate();
    }

    private void Start()
    {
        SetSortingOrder();
    }

    /// <summary>
    /// TryGetComponent writes null into _canvas when there is no Canvas, and only then is the
    /// UIDocument's panel settings used.
    /// </summary>
    private void OnValidate()
    {
        if (TryGetComponent(out _canvas))
        {
            return;
        }
        
        if (TryGetComponent(out UIDocument panel))
        {
            _panel = panel.panelSettings;
        }
    }

    private void SetSortingOrder()
    {
        if (IsUsingCanvas)
        {
            _canvas.overrideSorting = true;
            // The Unity sorting layer is always "UI". The group names only choose the numeric
            // order within it.
            _canvas.sortingLayerName = "UI";
            _canvas.sortingOrder = _sortingLayerDataAggregator.AddSortingLayer(_sortingLayer);
        }
        else
        {
            _panel.sortingOrder = _sortingLayerDataAggregator.AddSortingLayer(_sortingLayer);
        }
    }

    private void OnDestroy()
    {
        // Returns this object's order to its group so that later requests in the group can reuse
        // the slot.
        _sortingLayerDataAggregator.RemoveSortingLayer(
            _sortingLayer,
            IsUsingCanvas
                ? _canvas.sortingOrder
                : (int)_panel.sortingOrder);
    }

    private static IEnumerable AllSortingOrders() => SortingLayer.ALL_SORTING_LAYERS;
}

/// <summary>
/// Names the layer groups. Their position in Layers sets each group's base order.
/// </summary>
public static class SortingLayer
{
    public static IEnumerable ALL_SORTING_LAYERS
    {
        get
        {
            ValueDropdownList<string> allSortingLayers = new ValueDropdownList<string>();
            Layers.ForEach(x => { allSortingLayers.Add(x); });
            return allSortingLayers;
        }
    }

    public const string BOTTOM = "BOTTOM";
    public const string BOTTOM_POPUP = "BOTTOM_POPUP";
    public const string BOTTOM_UPPER = "BOTTOM_UPPER";

    public const string HUD = "HUD";
    public const string HUD_POPUP = "HUD_POPUP";
    public const string HUD_UPPER = "HUD_UPPER";

    public const string TOP = "TOP";
    public const string TOP_POPUP = "TOP_POPUP";
    public const string TOP_UPPER = "TOP_UPPER";
    public const string TOP_APP_ERROR = "TOP_APP_ERROR";
    
    public const string DEBUG = "DEBUG";

    /// <summary>
    /// The sorting-order source gives each entry a base of (position + 1) * 100, so BOTTOM starts
    /// at 100 and DEBUG, the eleventh entry, starts at 1100. Reordering this array changes which UI
    /// draws above which.
    /// </summary>
    public static string[] Layers =
    {
        BOTTOM,
        BOTTOM_POPUP,
        BOTTOM_UPPER,

        HUD,
        HUD_POPUP,
        HUD_UPPER,

        TOP,
        TOP_POPUP,
        TOP_UPPER,
        TOP_APP_ERROR,
        
        DEBUG
    };
}
