/*
 * Range sub-menu contracts: a handler for button selection, and a data source that streams
 * selections and per-button-type bool and float values, with a setter that takes an event model.
 */
using System;
using UniRx;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface IRangeSubMenuButtonActionHandler
    {
        void OnSubMenuSelected(RangeSubMenuButtonController button);
       
    }

    public interface IRangeSubMenuButtonDataSource
    {
        IObservable<RangeSubMenuButtonController> OnSubMenuSelectedObservable { get; }
        IObservable<bool> GetActiveStateForButtonType(MenuButtonType buttonType);
        IObservable<float> GetFloatValueForButtonType(MenuButtonType buttonType);
        void SetActiveStateForButtonType(RightMenuEventModel model);
    }
}
