/*
 * Standard-deviation sub-menu contracts: the handler receives the selected button. The data source
 * streams selections, selections by button type and menu-enabled signals, and exposes per-type
 * active state with a setter fed by an event model.
 */
using System;
using UniRx;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface IStandardDeviationSubMenuButtonActionHandler
    {
        void OnSubMenuSelected(StandardDeviationSubMenuButtonController button);       
    }

    public interface IStandardDeviationSubMenuButtonDataSource
    {
        IObservable<StandardDeviationSubMenuButtonController> OnSubMenuSelectedObservable { get; }
        IObservable<MenuButtonType> OnStandardDeviationSubMenuSelectedByTypeObservable { get; }
        IObservable<bool> GetActiveStateForButtonType(MenuButtonType buttonType);
        void SetActiveStateForButtonType(RightMenuEventModel model);
        IObservable<Unit> OnMenuEnabledObservable { get; }
    }
}
