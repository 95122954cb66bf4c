/// <summary>
/// Analytics payload listing the current tags plus those added and removed.
/// </summary>
public class AnalyticsTrackTagsAppliedData : SegmentAnalytics.AnalyticsData
{
    public string[] tags { get; set; }
    public string[] added_tags { get; set; }
    public string[] removed_tags { get; set; }
}
