/// <summary>
/// Analytics payload describing a target by distance, size and score type.
/// </summary>
public class AnalyticsTrackTargetToggledData : SegmentAnalytics.AnalyticsData
{
    public int distance { get; set; }
    public int size { get; set; }
    public string score_type { get; set; } //Proximity, Clubs
}
