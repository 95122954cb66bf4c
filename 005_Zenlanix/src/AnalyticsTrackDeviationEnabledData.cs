/// <summary>
/// Analytics payload carrying the standard deviation as a whole-number percent.
/// </summary>
public class AnalyticsTrackDeviationEnabledData : SegmentAnalytics.AnalyticsData
{
    public int std_deviation_percent { get; set; }
}
