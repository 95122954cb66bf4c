// The EventManager events of panels and side bars. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class MaximizeSideBarEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class MinimizeSideBarEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (isVisible, obj, state).
    /// </summary>
    public class OnBottomPanelHideShowStateChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (obj).
    /// </summary>
    public class OnClubViewResized : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class OnHoverLowerPanelEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (state).
    /// </summary>
    public class OnLeftPanelHideShowStateChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (isEnable).
    /// </summary>
    public class OnShowHideDefaultLayoutUI : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnShowLowerPanelEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSideBarExpand : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class StartCollapsingLowerPanelEvent : BaseEvent
    {
    }
}
