/*
 * An interface, despite its event-like name, that exposes a stream of NormalizationDataModel
 * changes.
 */
using System;
using Zenlanix.Settings;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface OnNormalizationDataChanged
    {
        IObservable<NormalizationDataModel> OnNormalizationDataChangeObservable { get; }
    }
}
