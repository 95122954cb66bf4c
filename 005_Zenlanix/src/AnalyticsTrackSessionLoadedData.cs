/// <summary>
/// Analytics payload carrying how many sessions were loaded at once.
/// </summary>
public class AnalyticsTrackSessionLoadedData : SegmentAnalytics.AnalyticsData
{
    public int sessions_loaded_count { get; set; }
}
