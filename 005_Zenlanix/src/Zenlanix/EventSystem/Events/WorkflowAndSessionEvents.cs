// The EventManager events of workflows and sessions. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
using System;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCloseWorkflowEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: intEvent (sessionId, sessionIndex).
    /// </summary>
    public class OnDeleteSessionEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnMoveToNextSubworkflowState : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnMoveToPreviousSubworkflowState : BaseEvent
    {
    }

    /// <summary>
    /// Channels: typeEvent.
    /// </summary>
    public class OnMoveToTargetSubworkflowState : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnNewSessionCloseEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnNewSessionOpenEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (isOpen, opened, state).
    /// </summary>
    public class OnOpenSessionBrowserEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnPreviousStepEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnRecoveryUpdate : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, stringEvent (guidKey).
    /// </summary>
    public class OnSelectWorkflowEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, boolEvent (obj).
    /// </summary>
    public class OnSessionEndedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnSetAppState : BaseEvent
    {
        /// <summary>The type of the app workflow state to move to.</summary>
        public Action<Type> applicationStateEvent;

        public void InvokeWithType<T>()
        {
            applicationStateEvent?.Invoke(typeof(T));
        }
    }

    /// <summary>
    /// Channels: boolEvent (setHistory).
    /// </summary>
    public class OnSetWorkflowOfHistoryState : BaseEvent
    {
    }
}
