/*
 * A screen payload with no properties, so GetJSon yields an empty JSON object.
 */
namespace SegmentAnalytics
{
    public class AnalyticsScreenData : AnalyticsData
    {
    }
}
