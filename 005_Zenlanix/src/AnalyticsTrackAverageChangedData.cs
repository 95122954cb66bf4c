/// <summary>
/// Analytics payload carrying the selected average parameter as a string.
/// </summary>
public class AnalyticsTrackAverageChangedData : SegmentAnalytics.AnalyticsData
{
    public string avg_parameter { get; set; }
}
