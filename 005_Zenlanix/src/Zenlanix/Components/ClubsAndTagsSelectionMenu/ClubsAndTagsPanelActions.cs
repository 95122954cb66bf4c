/*
 * Two observable sources: one emits panel data when the clubs-and-tags panel opens, the other
 * emits normalization updates from shot edits.
 */
using System;
using UniRx;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface IOpenClubsAndTagsPanel
    {
        IObservable<ClubsAndTagsPanelData> OnOpenPanelObservable { get; }
    }

    public interface INormalizationDataSource
    {
        IObservable<NormalizationUpdateData> OnShotEditNormalization { get; }
    }
}
