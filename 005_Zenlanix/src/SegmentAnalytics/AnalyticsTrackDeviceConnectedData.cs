/*
 * A device-connected track payload. Its two properties become the device_type and connection_type
 * keys.
 */
namespace SegmentAnalytics
{
    public class AnalyticsTrackDeviceConnectedData : AnalyticsData
    {
        public string device_type { get; set; }
        public string connection_type { get; set; }
    }
}
