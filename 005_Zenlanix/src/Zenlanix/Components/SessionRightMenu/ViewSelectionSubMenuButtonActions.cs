/*
 * View-selection sub-menu contracts: the handler takes the selected button controller, and the
 * data source streams selections, selections by MenuButtonType and active state per button type.
 */
using Zenlanix.Components.FlightView;
using System;
using UniRx;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface IViewSelectionSubMenuButtonActionHandler
    {
        void OnSubMenuSelected(ViewSelectionSubMenuButtonController button);     
    }

    public interface IViewSelectionSubMenuButtonDataSource
    {
        IObservable<ViewSelectionSubMenuButtonController> OnSubMenuSelectedObservable { get; }
        IObservable<MenuButtonType> OnSubMenuSelectedByTypeObservable { get; }
        IObservable<bool> GetActiveStateForButtonType(MenuButtonType buttonType);       
    }
}
