// The EventManager events of the second display. The summary of each names the channels its callers raise and
// listen on, with their payload: the types passed in, or the names of the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: boolEvent (dataTilesStatus).
    /// </summary>
    public class HideTilesForSecondDisplayEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (lockShotTracers).
    /// </summary>
    public class LockCameraForSecondDisplayEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isOn).
    /// </summary>
    public class OnActiveChaseForSecondScreen : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseSecondScreenAdditionalInformation : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenSecondScreenAdditionalInformation : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (param).
    /// </summary>
    public class OnRemoveSecondDisplayParameter : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (clubViewID, viewIndex).
    /// </summary>
    public class OnSecondDisplayClubToggleChanged : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (value).
    /// </summary>
    public class OnSecondDisplayClubViewScroll : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent.
    /// </summary>
    public class OnSecondDisplayDataTileToggleChanged : BaseEvent
    {
    }
}
