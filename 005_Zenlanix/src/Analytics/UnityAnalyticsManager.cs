/*
 * Initialises Unity Gaming Services when the manager is constructed, and its two SendCustomEvent
 * overloads pass an event name, with or without a parameter dictionary, to AnalyticsService.
 */
using System.Collections.Generic;
using Zenlanix.Tools;
using Unity.Services.Analytics;
using Unity.Services.Core;

namespace Analytics
{
    public class UnityAnalyticsManager
    {
        public UnityAnalyticsManager()
        {
            EnableUnityAnalytics();
        }

        public void SendCustomEvent(string eventName)
        {
            AnalyticsService.Instance.CustomData(eventName);
        }
        
        public void SendCustomEvent(string eventName, Dictionary<string, object> eventDictionary)
        {
            AnalyticsService.Instance.CustomData(eventName, eventDictionary);
        }

        /// <summary>
        /// The constructor does not wait for this method; InitializeAsync keeps running after
        /// construction, and the log line is written only once it completes.
        /// </summary>
        private async void EnableUnityAnalytics()
        {
            await UnityServices.InitializeAsync();
            Logger.Log("Analytics enabled.");
        }
    }
}
