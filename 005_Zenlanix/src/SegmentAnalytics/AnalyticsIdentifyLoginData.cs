/*
 * Carries user fields for a login identify call. The snake_case property names become the trait
 * keys as written, and any left null are omitted.
 */
using UnityEngine;
using Zenlanix.Tools;
using Zenlanix.UI;
using Sirenix.OdinInspector;
using Zenlanix.Networking;
using SytaTra;
using Zenlanix.Settings;

namespace SegmentAnalytics
{
    // Specialized identify properties for login events
    public class AnalyticsIdentifyLoginData : AnalyticsData
    {
        public string name { get; set; }
        public string username { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
    }
}
