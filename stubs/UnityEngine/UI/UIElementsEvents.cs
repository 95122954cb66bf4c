// Stand-in for the Unity engine's UI packages: UI Toolkit events and their dispatch (trickle down from the
// root, the target, then bubble up; StopPropagation ends it). No input device sends them; code may.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public enum TrickleDown { NoTrickleDown = 0, TrickleDown = 1 }
    internal enum PropagationPhase { TrickleDown = 1, AtTarget = 2, BubbleUp = 3 }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public interface IEventHandler
    {
        void SendEvent(EventBase e);
    }

    public abstract class EventBase : IDisposable
    {
        public IEventHandler target { get; set; }
        internal bool isPropagationStopped { get; private set; }
        internal virtual bool bubbles => true;
        internal virtual bool tricklesDown => true;

        public void StopPropagation() => isPropagationStopped = true;
        public virtual void Dispose() { }
    }

    public abstract class EventBase<T> : EventBase where T : EventBase<T>, new()
    {
        /// <summary>
        /// Each call builds a new event, and Dispose does nothing. Unity takes events from a pool
        /// and returns them on Dispose, so in Unity an event must not be kept past its using block.
        /// </summary>
        public static T GetPooled() => new T();
    }

    public class ChangeEvent<T> : EventBase<ChangeEvent<T>>
    {
        public T previousValue { get; protected set; }
        public T newValue { get; protected set; }

        public static ChangeEvent<T> GetPooled(T previousValue, T newValue)
        {
            var e = GetPooled();
            e.previousValue = previousValue;
            e.newValue = newValue;
            return e;
        }
    }

    public abstract class PanelChangedEventBase<T> : EventBase<T> where T : PanelChangedEventBase<T>, new()
    {
        internal override bool bubbles => false;
        internal override bool tricklesDown => false;
    }

    public class AttachToPanelEvent : PanelChangedEventBase<AttachToPanelEvent> { }
    public class DetachFromPanelEvent : PanelChangedEventBase<DetachFromPanelEvent> { }

    public class GeometryChangedEvent : EventBase<GeometryChangedEvent>
    {
        internal override bool bubbles => false;
        internal override bool tricklesDown => false;
    }

    public abstract class FocusEventBase<T> : EventBase<T> where T : FocusEventBase<T>, new() { }

    public class FocusEvent : FocusEventBase<FocusEvent> { internal override bool bubbles => false; }
    public class BlurEvent : FocusEventBase<BlurEvent> { internal override bool bubbles => false; }
    public class FocusInEvent : FocusEventBase<FocusInEvent> { }
    public class FocusOutEvent : FocusEventBase<FocusOutEvent> { }

    /// <summary>Pointer events: position in panel space.</summary>
    public abstract class PointerEventBase<T> : EventBase<T> where T : PointerEventBase<T>, new()
    {
        public int button { get; set; }
        public Vector3 position { get; set; }
        public Vector3 deltaPosition { get; set; }
    }

    public class PointerDownEvent : PointerEventBase<PointerDownEvent> { }
    public class PointerUpEvent : PointerEventBase<PointerUpEvent> { }
    public class PointerMoveEvent : PointerEventBase<PointerMoveEvent> { }
    public class PointerOverEvent : PointerEventBase<PointerOverEvent> { }
    public class PointerOutEvent : PointerEventBase<PointerOutEvent> { }
    public class ClickEvent : PointerEventBase<ClickEvent> { }

    public abstract class MouseEventBase<T> : EventBase<T> where T : MouseEventBase<T>, new() { }

    public class MouseDownEvent : MouseEventBase<MouseDownEvent> { }
    public class MouseUpEvent : MouseEventBase<MouseUpEvent> { }
    public class MouseMoveEvent : MouseEventBase<MouseMoveEvent> { }

    public class WheelEvent : MouseEventBase<WheelEvent>
    {
        public Vector3 delta { get; set; }
    }

    /// <summary>Holds callbacks per event type and phase.</summary>
    public abstract class CallbackEventHandler : IEventHandler
    {
        sealed class Registration
        {
            public Type EventType;
            public Delegate Callback;
            public TrickleDown Phase;
        }

        List<Registration> m_Callbacks;

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new()
        {
            if (callback == null) throw new ArgumentException("callback parameter is null");
            m_Callbacks ??= new List<Registration>();
            foreach (var r in m_Callbacks)
                if (r.EventType == typeof(TEventType) && r.Phase == useTrickleDown && r.Callback.Equals(callback)) return;
            m_Callbacks.Add(new Registration { EventType = typeof(TEventType), Callback = callback, Phase = useTrickleDown });
        }

        public void UnregisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new()
        {
            m_Callbacks?.RemoveAll(r => r.EventType == typeof(TEventType) && r.Phase == useTrickleDown && r.Callback.Equals(callback));
        }

        internal void InvokeCallbacks(EventBase evt, PropagationPhase phase)
        {
            if (m_Callbacks == null) return;
            foreach (var r in m_Callbacks.ToArray())
            {
                if (r.EventType != evt.GetType()) continue;
                var wanted = phase == PropagationPhase.TrickleDown ? TrickleDown.TrickleDown
                    : phase == PropagationPhase.BubbleUp ? TrickleDown.NoTrickleDown
                    : r.Phase; // at target both registrations run
                if (r.Phase != wanted) continue;
                r.Callback.DynamicInvoke(evt);
            }
        }

        /// <summary>A control's own reaction to an event, after its callbacks ran.</summary>
        protected virtual void ExecuteDefaultAction(EventBase evt) { }

        internal void RunDefaultAction(EventBase evt) => ExecuteDefaultAction(evt);

        public abstract void SendEvent(EventBase e);
    }
}
