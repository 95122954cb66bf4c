/*
 * A colour-settings stream for the tags panel, with the same property signature as the
 * clubs-and-tags colours data source.
 */
using Zenlanix.DataStructures.Club;
using Zenlanix.Global.Settings;
using System;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface ITagsPanelControllerActionHandler
    {
        IObservable<ClubsAndTagsSelectionMenuColorSettings> OnColorSettingsChangeObservable { get; }
    }
}
