/*
 * Serializable enums for the flight-view axis, the view layout, single or grouped shots, and the
 * current main view.
 */
using System;

namespace Zenlanix.Components.FlightView
{
    [Serializable]
    public enum Axis
    {
        Horizontal,
        Vertical
    }

    [Serializable]
    public enum FlightViewType
    {
        Side,
        Top,
        SideAndTop
    }

    [Serializable]
    public enum ShotType
    {
        Single,
        Group
    }

    [Serializable]
    public enum CurrentView
    {
        Isometric,
        Flight,
        Club,
        Table
    }
}
