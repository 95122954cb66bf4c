// The EventManager events of the shot tree and the shot table. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
using System;
using UniRx;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnFilterSessionsByItemEvent : BaseEvent
    {
        /// <summary>(club or tag, selected)</summary>
        public Action<object, bool> filteringEvent;

        public void InvokeFiltering(object item, bool isSelected)
        {
            filteringEvent?.Invoke(item, isSelected);
        }
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnPageTableEvent : BaseEvent
    {
        /// <summary>(page index, page count)</summary>
        public Action<int, int> pageEvent;

        public void InvokePaging(int page, int max)
        {
            pageEvent?.Invoke(page, max);
        }
    }

    /// <summary>
    /// Channels: intEvent (parameter).
    /// </summary>
    public class OnSetShotTreeParameterEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (inMotion), intEvent (direction), and its own below.
    /// </summary>
    public class OnShotTreeResizeEvent : BaseEvent
    {
        /// <summary>
        /// The last expansion announced through InvokeExpansion, read by views that open after it.
        /// </summary>
        public bool Expanded { get; private set; }

        /// <summary>(expanded, in motion)</summary>
        public Action<bool, bool> expansionEvent;

        public void InvokeExpansion(bool expanded, bool motion)
        {
            Expanded = expanded;
            expansionEvent?.Invoke(expanded, motion);
        }
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnTableColumnIndexChangedEvent : BaseEvent
    {
        /// <summary>(sender, shot parameter, sibling index); -1, -1 when the drag ends.</summary>
        public Action<object, int, int> dragColumnEvent;

        public void InvokeDragEvent(object sender, int parameter, int index)
        {
            dragColumnEvent?.Invoke(sender, parameter, index);
        }
    }

    /// <summary>
    /// Channels: simpleEvent, objectEvent (ShotParameterConfigDataModel or TableConfigDataModel).
    /// </summary>
    public class OnTableParametersChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: floatEvent (position).
    /// </summary>
    public class OnTableScrolledHorizontally : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent, and its own below.
    /// </summary>
    public class TableLoadingStateEvent : BaseEvent
    {
        /// <summary>
        /// The loading states sent through InvokeBool, as an observable.
        /// </summary>
        public IObservable<bool> AsObservable()
        {
            return Observable.FromEvent<bool>(handler => boolEvent += handler, handler => boolEvent -= handler);
        }
    }
}
