/*
 * A stream of NormalizationDataModel values, emitted when a shot group's ball normalization
 * changes.
 */
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using System;

namespace Zenlanix.Utilities
{
    public interface IShotGroupBallNormalizationChangeActionHandler
    {
        IObservable<NormalizationDataModel> OnShotGroupBallNormalizationChangeObservable { get; }
    }
}
