// The EventManager events of virtual keyboards and num pads. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class HideAllNumPadsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseVirtualKeyboardEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnHideNumPadEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenVirtualKeyboardEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (NumPadData).
    /// </summary>
    public class OnShowNumPadEvent : BaseEvent
    {
    }
}
