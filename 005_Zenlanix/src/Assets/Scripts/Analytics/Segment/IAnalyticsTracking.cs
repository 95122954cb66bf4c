/*
 * Contract for sending one analytics payload under a chosen tracking method and identifier.
 */
using SegmentAnalytics;

namespace Assets.Scripts.Analytics.Segment
{
    public interface IAnalyticsTracking
    {
        void TrackAnalytics(AnalyticsCoordinator.TrackingMethod trackingMethod, string identifier, IAnalyticsData data);
    }
}
