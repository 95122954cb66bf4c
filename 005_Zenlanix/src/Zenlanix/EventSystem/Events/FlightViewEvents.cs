// The EventManager events of the flight view lines and markers. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: boolEvent (state).
    /// </summary>
    public class OnEnableLineMovingEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent, stringEvent (flight).
    /// </summary>
    public class OnFlightConfigChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnRemoveEndpointsOnLegacyFlightView : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class OnToggleApexGridEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class OnToggleCurveEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class OnToggleDistanceMarkersEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class OnToggleEllipsesEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class OnToggleOfflineEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (compareMode, compareModeIsOn, isCompare), and its own below.
    /// </summary>
    public class OnToggleTracersEvent : BaseEvent
    {
        /// <summary>
        /// The compare mode last sent through InvokeBool, for views that start after the toggle.
        /// </summary>
        public bool CompareMode { get; private set; }

        public override void InvokeBool(bool value)
        {
            CompareMode = value;
            base.InvokeBool(value);
        }
    }
}
