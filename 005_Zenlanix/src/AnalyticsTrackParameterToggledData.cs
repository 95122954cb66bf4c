/// <summary>
/// Analytics payload naming the parameter whose toggle state changed.
/// </summary>
public class AnalyticsTrackParameterToggledData : SegmentAnalytics.AnalyticsData
{
    public string parameter { get; set; }
}
