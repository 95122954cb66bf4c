/// <summary>
/// Only Single-Player carries fsx_live_user_id; the multi and group types leave it blank.
/// </summary>
public class AnalyticsTrackPlayerAddedData : SegmentAnalytics.AnalyticsData
{
    public string player_type { get; set; } //Single-Player, Multi-Select, Stored-Group, Multi-Group
    public string fsx_live_user_id { get; set; } // blank for multi-select and group
}
