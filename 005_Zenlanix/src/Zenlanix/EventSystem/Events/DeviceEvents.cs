// The EventManager events of device connection. The summary of each names the channels its callers raise and
// listen on, with their payload: the types passed in, or the names of the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: boolEvent (state).
    /// </summary>
    public class OnAutoConnectEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnDisableAutoConnect : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSetSpinnerState : BaseEvent
    {
    }
}
