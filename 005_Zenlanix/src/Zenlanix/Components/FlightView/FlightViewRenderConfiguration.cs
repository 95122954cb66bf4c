/*
 * Serializable settings for drawing the flight view: view and shot type, toggles for grid labels,
 * dispersion circles and standard deviation, its multiplier, and a reporting flag.
 */
using System;

namespace Zenlanix.Components.FlightView
{
    [Serializable]
    public class FlightViewRenderConfiguration
    {
        public FlightViewType FlightViewType = FlightViewType.SideAndTop;
        public ShotType ShotType = ShotType.Group;
        public bool GridLabels = true;
        public bool DispersionCircles = true;
        public bool StandardDeviation = true;
        public float StandardDeviationMultiplier = 1;
        public bool IsReporting;
    }
}
