// The data handed to AnalyticsCoordinator.TrackAnalytics, which sends its GetJSon object.
using Segment.Serialization;

namespace SegmentAnalytics
{
    public interface IAnalyticsData
    {
        JsonObject GetJSon();
    }
}
