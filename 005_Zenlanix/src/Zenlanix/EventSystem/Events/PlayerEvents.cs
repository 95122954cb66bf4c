// The EventManager events of players. The summary of each names the channels its callers raise and listen on,
// with their payload: the types passed in, or the names of the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnEditPlayerEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenPlayerSelectionEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: stringEvent (username).
    /// </summary>
    public class OnUpdateNetworkPlayer : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnUpdatePlayerNameEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnUpdatePlayerSelectionData : BaseEvent
    {
    }
}
