/*
 * Wraps a Segment Analytics client. The constructor picks a write key for the current environment
 * and builds the client. It then swaps Segment's own context plugin for the local ContextPlugin
 * and maps each TrackingMethod to the matching client call. TrackAnalytics turns an IAnalyticsData
 * into JSON and dispatches it through that map, so callers never touch the client directly.
 */
using UnityEngine;
using Segment.Analytics;
using Segment.Serialization;
using System.Collections.Generic;
using Zenlanix.Networking;
using System;
using Zenlanix.Base;
using Zenlanix.Tools;
using Assets.Scripts.Analytics.Segment;

namespace SegmentAnalytics
{
    // Segment's Analytics type: the global namespace Analytics (UnityAnalyticsManager) would hide it here.
    using Analytics = Segment.Analytics.Analytics;
    public class AnalyticsCoordinator : CoordinatorBase, IAnalyticsTracking
    {
        /// <summary>
        /// Values are fixed at 0 to 4, and each one is a key in _trackingActions.
        /// </summary>
        public enum TrackingMethod
        {
            Identify = 0,
            Track = 1,
            Screen = 2,
            Page = 3,
            Group = 4
        }

        public Analytics Analytics { get; }

        /// <summary>
        /// Maps each TrackingMethod to its Segment call. All five values are registered in the
        /// constructor, so only a value cast from outside 0 to 4 finds no entry.
        /// </summary>
        private readonly Dictionary<TrackingMethod, Action<string, JsonObject>> _trackingActions;

        public AnalyticsCoordinator()
        {
            // Don't have a placeholder for sending this on production so we will just make it empty if it doesn't match an environment
            string writeKey;
            // Chooses the write key for the environment that Routing reports. An unmatched
            // environment logs an error, but construction still continues.
            switch (Routing.GetEnvironment())
            {
                case SytaTra.FSXLiveEnvironment.Production:
                    writeKey = "SEGMENT_WRITE_KEY_PRODUCTION";
                    break;
                case SytaTra.FSXLiveEnvironment.Staging:
                    writeKey = "SEGMENT_WRITE_KEY_STAGING";
                    break;
                case SytaTra.FSXLiveEnvironment.Test:
                    writeKey = "SEGMENT_WRITE_KEY_TEST";
                    break;
                case SytaTra.FSXLiveEnvironment.Development:
                    writeKey = "SEGMENT_WRITE_KEY_DEVELOPMENT";
                    break;
                default:
                    writeKey = "";
                    Zenlanix.Tools.Logger.LogError("Error setting AnalyticsCoordinator configuration write key");
                    break;
            }

            Configuration config = new Configuration(writeKey);

            // The client is created even when the key lookup failed, so Analytics is set after
            // every construction.
            Analytics = new Analytics(config);
            // Removes Segment's built-in context plugin before adding the local one, so the two do
            // not both write the event context. The client's version is passed in for the library
            // block.
            Analytics.Remove(Analytics.Find<Segment.Analytics.Plugins.ContextPlugin>());
            Analytics.Add(new ContextPlugin(Analytics.Version));

            // Each lambda calls through Analytics when invoked. The identifier becomes the user
            // id, event name, title or group id, and the JSON becomes traits or properties, as
            // each Segment call expects.
            _trackingActions = new()
            {
                { TrackingMethod.Identify, (id, obj) => Analytics.Identify(id, obj) },
                { TrackingMethod.Track, (id, obj) => Analytics.Track(id, obj) },
                { TrackingMethod.Screen, (id, obj) => Analytics.Screen(id, obj) },
                { TrackingMethod.Page, (id, obj) => Analytics.Page(id, obj) },
                { TrackingMethod.Group, (id, obj) => Analytics.Group(id, obj) }
            };
        }

        public void TrackAnalytics(TrackingMethod trackingMethod, string identifier, IAnalyticsData data)
        {
            // An unregistered method is ignored silently. The data argument must not be null,
            // because GetJSon is called on it.
            if (_trackingActions.TryGetValue(trackingMethod, out var tracking))
            {
                tracking(identifier, data.GetJSon());
            }
        }
        
        public void Reset()
        {
            // Segment's Reset clears the stored user identity and traits, so later events are no
            // longer tied to the identified user.
            Analytics?.Reset();
        }
    }
}
