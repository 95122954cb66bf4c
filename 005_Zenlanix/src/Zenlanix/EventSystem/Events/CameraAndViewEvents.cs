// The EventManager events of cameras and views. The summary of each names the channels its callers raise and
// listen on, with their payload: the types passed in, or the names of the listeners' parameters.
using System;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: boolEvent (isAllow).
    /// </summary>
    public class AllowViewSwappingEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class EnableDisableIsometricCameraEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class GetCameraController : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isActive, isChaseCamOn, isOn).
    /// </summary>
    public class OnActivateChaseForMainScreen : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (isDefaultDisplayLayout).
    /// </summary>
    public class OnCameraTargetDisplayChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (viewType).
    /// </summary>
    public class OnChangeViewFromBackView : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnChaseCameraMoveSimulation : BaseEvent
    {
        /// <summary>(azimuth, real time)</summary>
        public Action<float, bool> shotSimulationEvent;
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseViewOptionsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (BoxCollider).
    /// </summary>
    public class OnDeclareTerrainBoxColliderEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (forward).
    /// </summary>
    public class OnIsometricCameraChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnOpenViewOptionsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (resetWithSave), floatEvent (viewSize).
    /// </summary>
    public class OnResetViewportPositionEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (isTile, state), stringEvent (activeView, data, guid), boolStringEvent (enablingSplitScreen, key).
    /// </summary>
    public class OnSelectViewEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isTop).
    /// </summary>
    public class OnSetIsometricView : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSetViewportPositionEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isOnFlight).
    /// </summary>
    public class OnShowIsometricCameraChaseFlight : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (hideButtons).
    /// </summary>
    public class OnViewSizeChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (CamerasController).
    /// </summary>
    public class SetCameraController : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (Transform).
    /// </summary>
    public class SetCurrentViewParentEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class SetSfeCameraPositionEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class StopAllChaseCameraCoroutinesEvent : BaseEvent
    {
    }
}
