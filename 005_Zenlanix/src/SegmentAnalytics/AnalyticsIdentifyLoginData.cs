using UnityEngine;
using Zenlanix.LicenseManagement;
using Zenlanix.Tools;
using Zenlanix.UI;
using Sirenix.OdinInspector;
using static Zenlanix.UI.Popup;
using FSX_License_Models;
using Zenlanix.Networking;
using SytaTra;
using static Zenlanix.LicenseManagement.LicenseManager;
using Zenlanix.Settings;
using _ZenlanixSports_Common.Scripts.Global.Settings;

namespace SegmentAnalytics
{
    // Specialized identify properties for login events
    public class AnalyticsIdentifyLoginData : AnalyticsData
    {
        /// <summary>
        /// These names are the JSON keys exactly as sent, so renaming a property renames its key.
        /// Properties left null are omitted.
        /// </summary>
        public string name { get; set; }
        public string username { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
    }
}
