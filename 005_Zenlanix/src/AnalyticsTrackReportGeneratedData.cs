public class AnalyticsTrackReportGeneratedData : SegmentAnalytics.AnalyticsData
{
	/// <summary>
	/// A free string; nothing here limits it to the listed names.
	/// </summary>
	public string report_type { get; set; } //Coaching, Diagnostic, Multi-Select, Multi-Group, Active-Session
}
