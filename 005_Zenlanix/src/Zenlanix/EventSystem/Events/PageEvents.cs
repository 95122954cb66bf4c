// The EventManager events of pages, menus and loading canvases. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
using System;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: typeEvent, and its own below.
    /// </summary>
    public class CreatePageEvent : BaseEvent
    {
        /// <summary>(page type, page data)</summary>
        public Action<Type, object> typeAndDataEvent;

        public void InvokeType<T>(object data)
        {
            typeAndDataEvent?.Invoke(typeof(T), data);
        }
    }

    /// <summary>
    /// Channels: typeEvent.
    /// </summary>
    public class DestroyPageEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnAnimateMenu : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCancelLoadingCanvasEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseDropDownMenu : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnDestroyConfirmationPanelEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnHideLoadingCanvasEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnHideMainMenuEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: typeEvent.
    /// </summary>
    public class OnHidePageEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenDropDownMenu : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnShowLoadingCanvasEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnShowMainMenuEvent : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnShowPageEvent : BaseEvent
    {
        /// <summary>(page type, page data)</summary>
        public Action<Type, object> showPageWithData;

        public void ShowPage<T>(object data)
        {
            showPageWithData?.Invoke(typeof(T), data);
        }
    }

    /// <summary>
    /// Channels: objectEvent (Link).
    /// </summary>
    public class OnWorldToScreenSpaceAnchorAddedEvent : BaseEvent
    {
    }
}
