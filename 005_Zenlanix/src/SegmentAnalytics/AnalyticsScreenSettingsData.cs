/*
 * A screen payload whose single property is sent under the key settings_tab, or omitted when null.
 */
namespace SegmentAnalytics
{
    public class AnalyticsScreenSettingsData : AnalyticsData
    {
        public string settings_tab { get; set; }
    }
}
