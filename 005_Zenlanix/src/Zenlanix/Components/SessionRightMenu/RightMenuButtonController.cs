/*
 * Lists the right-menu button types and the contract for reporting button selection and for
 * observing selection and the menu's minimize and maximize signals.
 */
using System;
using UniRx;

namespace Zenlanix.Components.SessionRightMenu
{
    /// <summary>
    /// Members are numbered implicitly from None at 0, so Curve is 1 and AllFlightView is 31, and
    /// inserting a member shifts every value after it.
    /// </summary>
    public enum MenuButtonType
    {
        None,
        Curve,
        Dispersion,
        ApexGrid,
        Offline,
        Distance,
        DownTheLine,
        ThreeQuarterView,
        SideView,
        TopDown,
        ChaseCam,
        TargetMode,
        RangeView,
        ViewSelection,
        LinePosition,
        ResetPosition,
        SavePosition,
        SplitScreenRange,
        SplitScreenFlight,
        SplitScreenTable,
        SplitScreenClub,
        SplitScreenExpand,
        GridLabels,
        DispersionCircles,
        StandardDeviation,
        FlightViewSelection,
        Deviation25,
        Deviation50,
        Deviation75,
        TopFlightView,
        SideFlightView,
        AllFlightView
    }

    public interface IRightMenuButtonControllerActionHandler
    {
        void OnButtonSelected(RightMenuButtonControllerBase button);
    }

    public interface IRightMenuButtonControllerDataSource
    {
        IObservable<RightMenuButtonControllerBase> OnButtonSelectedObservable { get; }
        IObservable<Unit> OnRightMenuMinizedObservable { get; }
        IObservable<Unit> OnRightMenuMaximizedObservable { get; }
    }
}
