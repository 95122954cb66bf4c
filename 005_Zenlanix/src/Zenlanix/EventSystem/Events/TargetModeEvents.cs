// The EventManager events of target practice mode. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: boolEvent (usesCarry).
    /// </summary>
    public class OnTargetModeCarryTotalChanged : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (targetModeShotGroup).
    /// </summary>
    public class OnTargetModeCreateShotGroup : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, intEvent (unitIndex), objectEvent (TargetModeSessionData).
    /// </summary>
    public class OnTargetModeDistanceSet : BaseEvent
    {
    }

    /// <summary>
    /// Channels: twoGameObjectsEvent (greenPrefab, flagPrefab).
    /// </summary>
    public class OnTargetModeEnable : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnTargetModeHideEditButton : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (state).
    /// </summary>
    public class OnTargetModePracticeChangedState : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (obj), objectEvent (shot).
    /// </summary>
    public class OnTargetModeShotOnTarget : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnTargetModeStart : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (usesStatic).
    /// </summary>
    public class OnTargetModeStaticRandomModeChanged : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (calledFromOutsideTargetMode, value).
    /// </summary>
    public class OnTargetModeStop : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnTargetModeSwitchToTargetModeShotGroup : BaseEvent
    {
    }

    /// <summary>
    /// Channels: floatEvent (distance).
    /// </summary>
    public class OnTargetModeUpdateRandomTargetPosition : BaseEvent
    {
    }

    /// <summary>
    /// Channels: tripleFloatEvent (distance, radius, minDistance).
    /// </summary>
    public class UpdateGreenPositionEvent : BaseEvent
    {
    }
}
