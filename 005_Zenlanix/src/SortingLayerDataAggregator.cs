/*
 * Hands out sorting orders for each layer name. Each name in SortingLayer.Layers owns a block of
 * 100 orders based on its position. Within a block, each request returns one above the highest
 * index in use, and removal frees the given absolute order. An unknown layer name makes the
 * dictionary lookups throw.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;

public class SortingLayerData
{
    private const int SORTING_INDEX_RANGE = 100;

    private readonly int _reservedLayers = 1;
    private List<int> _currentLayers = new List<int>();
    public readonly int LayerMin;

    public SortingLayerData(int layerStart)
    {
        LayerMin = layerStart * SORTING_INDEX_RANGE;
    }

    public int AddSortingLayer()
    {
        // An empty group starts at index 1. Otherwise the index is one past the current maximum,
        // so freed gaps below it are not reused. For example, with {1, 3} the next index is 4. At
        // the cap of 100, every further request returns LayerMin + 100 again.
        var index = _currentLayers.Count == 0
            ? 1
            : Mathf.Min(_currentLayers.Max() + 1, SORTING_INDEX_RANGE);

        _currentLayers.Add(index);

        return LayerMin + index;
    }

    public void RemoveLayer(int layer)
    {
        // Converts the absolute order back to an index and removes one matching entry. An order
        // that is not in the list changes nothing.
        _currentLayers.Remove(layer - LayerMin);
    }
}

public class SortingLayerDataAggregator : ICanvasSortingOrderControllerDataSource
{
    private Dictionary<string, SortingLayerData> _sortingLayers = new Dictionary<string, SortingLayerData>();

    public SortingLayerDataAggregator()
    {
        for (int i = 0; i < SortingLayer.Layers.Length; i++)
        {
            // Using i + 1 leaves orders 0 to 99 below every group. It gives BOTTOM 100, HUD 400
            // and so on.
            _sortingLayers.Add(SortingLayer.Layers[i], new SortingLayerData(i + 1));
        }
    }

    public int GetReservedSortIndexForTarget(string targetLayer)
    {
        // Returns the group's base order, which AddSortingLayer never hands out because indices
        // start at 1.
        return _sortingLayers[targetLayer].LayerMin;
    }

    public int AddSortingLayer(string targetLayer)
    {
        return _sortingLayers[targetLayer].AddSortingLayer();
    }

    public void RemoveSortingLayer(string targetLayer, int layer)
    {
        _sortingLayers[targetLayer].RemoveLayer(layer);
    }
}
