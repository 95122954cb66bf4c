// The EventManager events of scene loading. The summary of each names the channels its callers raise and
// listen on, with their payload: the types passed in, or the names of the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnDrivingRangeUnloadedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnLoadSceneEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnUnloadSceneEvent : BaseEvent
    {
    }
}
