/// <summary>
/// Analytics payload carrying the view that the user selected.
/// </summary>
public class AnalyticsTrackViewChangedData : SegmentAnalytics.AnalyticsData
{
    public string view_selection { get; set; }

}
