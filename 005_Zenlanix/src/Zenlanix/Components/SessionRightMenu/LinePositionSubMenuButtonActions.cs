/*
 * Line-position sub-menu contracts: the handler gets selection and position-change calls with the
 * button, and the data source streams selections and reset signals.
 */
using System;
using UniRx;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface ILinePositionSubMenuButtonActionHandler
    {
        void OnSubMenuSelected(LinePositionSubMenuButtonController button);
        void OnLinePositionChange(LinePositionSubMenuButtonController button);
    }

    public interface ILinePositionSubMenuButtonDataSource
    {
        IObservable<LinePositionSubMenuButtonController> OnSubMenuSelectedObservable { get; }
        IObservable<Unit> OnResetSelectedObservable { get; }
    }
}
