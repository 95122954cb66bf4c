/*
 * The handler and the data source for flight-view selection sub-menu buttons both declare a
 * per-MenuButtonType active-state stream, and the data source also streams the selected button.
 */
using System;
using UniRx;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface IFlightViewSelectionSubMenuButtonActionHandler
    {
        void OnSubMenuSelected(ViewSelectionSubMenuButtonController button);
        IObservable<bool> GetActiveStateForButtonType(MenuButtonType buttonType);
    }

    public interface IFlightViewSelectionSubMenuButtonDataSource
    {
        public IObservable<ViewSelectionSubMenuButtonController> OnSubMenuSelectedObservable { get; }

        public IObservable<bool> GetActiveStateForButtonType(MenuButtonType buttonType);
    }
}
