/*
 * Extends ScrollRect so a nested scroll view can pass its pointer events to an outer ScrollRect
 * given through SetParent. Each drag and scroll override runs its own scrolling first, then
 * forwards the same call to the parent's handlers once routing is on. Potential-drag setup is
 * forwarded before the base call and regardless of the routing flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseScrollRect : ScrollRect
{
    private bool _routeToParent;
    private ScrollRect _parent;

    public void SetParent(ScrollRect parent)
    {
        _parent = parent;
        _routeToParent = true;
    }

    /// <summary>
    /// Matches by interface, so the parent ScrollRect and every other handler on its GameObject
    /// receive the call; nothing happens while no parent is set.
    /// </summary>
    private void DoForParents<T>(Action<T> action)
        where T : IEventSystemHandler
    {
        if (_parent != null)
        {
            foreach (var component in _parent.GetComponents<Component>())
            {
                if (component is T)
                {
                    action((T)(IEventSystemHandler)component);
                }
            }
        }
    }
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        DoForParents<IInitializePotentialDragHandler>((parent) => { parent.OnInitializePotentialDrag(eventData); });
        base.OnInitializePotentialDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (_routeToParent)
        {
            DoForParents<IDragHandler>((parent) => { parent.OnDrag(eventData); });
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (_routeToParent)
        {
            DoForParents<IBeginDragHandler>((parent) => { parent.OnBeginDrag(eventData); });
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (_routeToParent)
        {
            DoForParents<IEndDragHandler>((parent) => { parent.OnEndDrag(eventData); });
        }
    }

    public override void OnScroll(PointerEventData data)
    {
        base.OnScroll(data);
        if (_routeToParent)
        {
            // The parent gets a fresh event carrying only vertical scroll: a delta of (3, -1)
            // arrives as (0, -1), and no other pointer data is copied.
            PointerEventData zeroXData = new PointerEventData(EventSystem.current);
            zeroXData.scrollDelta = new Vector2(0, data.scrollDelta.y);
            DoForParents<IScrollHandler>((parent) => { parent.OnScroll(zeroXData); });
        }
    }
}
