/*
 * AddSortingLayer returns an int for a named sorting layer, and RemoveSortingLayer takes that name
 * and an int layer back.
 */
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

public interface ICanvasSortingOrderControllerDataSource
{
    int AddSortingLayer(string targetSortingLayer);

    void RemoveSortingLayer(string targetSortingLayer, int layer);
}
