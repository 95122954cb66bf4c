// The EventManager events of data tiles. The summary of each names the channels its callers raise and listen
// on, with their payload: the types passed in, or the names of the listeners' parameters.
using System;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseDataTileOptionsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (state).
    /// </summary>
    public class OnDataTileFooterChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnDataTileParametersChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, and its own below.
    /// </summary>
    public class OnOpenDataTileOptionsEvent : BaseEvent
    {
        /// <summary>(maximum selections, data receiver)</summary>
        public Action<int, object> intAndObjEvent;
    }

    /// <summary>
    /// Channels: boolEvent (max, state).
    /// </summary>
    public class OnResizeDataTileStripEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, objectEvent (shot).
    /// </summary>
    public class SetLowerPanelTilesEvent : BaseEvent
    {
    }
}
