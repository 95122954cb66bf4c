// The EventManager events of shot processing and flight simulation. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
using System;
using UnityEngine;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: boolEvent (confirmTendention).
    /// </summary>
    public class OnConfirmShotTendention : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isOn).
    /// </summary>
    public class OnEnableBallLaunch : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent, and its own below.
    /// </summary>
    public class OnFlightAnimatedEvent : BaseEvent
    {
        /// <summary>(animation finished, selected shot)</summary>
        public Action<bool, bool> doubleBoolEvent;
    }

    /// <summary>
    /// Channels: objectEvent (target), and its own below.
    /// </summary>
    public class OnFlightSimulatorInit : BaseEvent
    {
        /// <summary>The object the cameras look at and follow.</summary>
        public Action<GameObject> gameObjectEvent;
    }

    /// <summary>
    /// Channels: boolEvent (enable, onGround), stringEvent.
    /// </summary>
    public class OnFlightStatusEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSetActiveShot : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isAllow).
    /// </summary>
    public class OnSetAllowShotsStateValue : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (IShot).
    /// </summary>
    public class OnShotClubProcessed : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (data, shot, shotObject).
    /// </summary>
    public class OnShotInitialSingleFrameTotalProcessed : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (IShot).
    /// </summary>
    public class OnShotSpinProcessed : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (IShot).
    /// </summary>
    public class OnShotTaken : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (IShot).
    /// </summary>
    public class OnShotTotalProcessed : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent.
    /// </summary>
    public class OnSimulateShotFinishedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: floatEvent, objectEvent (obj), and its own below.
    /// </summary>
    public class OnUpdateImpactEvent : BaseEvent
    {
        /// <summary>(x offset, z offset) of the hitting view lines.</summary>
        public Action<float, float> floatFloatEvent;

        public void InvokeFloatFloatEvent(float first, float second)
        {
            floatFloatEvent?.Invoke(first, second);
        }
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class SimulateNormalizationShot : BaseEvent
    {
        /// <summary>(shot, ball speed, back spin, launch angle)</summary>
        public Action<object, float, float, float> shotEvent;

        public void InvokeShot(object shot, float ballSpeed, float backSpin, float launchAngle)
        {
            shotEvent?.Invoke(shot, ballSpeed, backSpin, launchAngle);
        }
    }
}
