/*
 * Reports whether tiles are active and streams drag bar positions as floats.
 */
using System;

namespace Zenlanix.Tools.DateTiles
{
    public interface IGenericViewDataTileResizeDataSource
    {
        bool IsTilesActive { get; }

        IObservable<float> OnDragBarPositionChangedObservable { get; }
    }
}
