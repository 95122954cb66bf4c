/*
 * Exposes a stream of colour settings for the clubs-and-tags menu, emitting each new value.
 */
using Zenlanix.Global.Settings;
using System;
using UniRx;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface IClubsAndTagsSelectionMenuColorsDataSource
    {
        IObservable<ClubsAndTagsSelectionMenuColorSettings> OnColorSettingsChangeObservable { get; }
    }
}
