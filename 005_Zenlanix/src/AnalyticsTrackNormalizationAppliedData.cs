/// <summary>
/// Analytics payload pairing a ball type with the value it is normalized to.
/// </summary>
public class AnalyticsTrackNormalizationAppliedData : SegmentAnalytics.AnalyticsData
{
    public string ball_type { get; set; }
	public string normalize_to { get; set; } //Carry/Total/-1
}
