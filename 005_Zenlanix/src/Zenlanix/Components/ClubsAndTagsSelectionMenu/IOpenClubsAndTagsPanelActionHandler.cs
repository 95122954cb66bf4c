/*
 * A stream that emits panel data whenever the clubs-and-tags panel is to open.
 */
using System;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface IOpenClubsAndTagsPanelActionHandler
    {
        IObservable<ClubsAndTagsPanelData> OnOpenPanelObservable { get; }
    }
}
