// A toggle placed inside a scroll view (ClubButtonsKeyboardListener); drags and wheel scrolls that start on it still move the scroll view.
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Toggle that hands drag and scroll events on to the ScrollRect above it, so a list of toggles
/// can be scrolled by dragging on the toggles themselves.
/// </summary>
public class ToggleForScrollView : Toggle, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    private ScrollRect _scrollRect;

    private ScrollRect ScrollRect
    {
        get
        {
            if (_scrollRect == null)
            {
                _scrollRect = GetComponentInParent<ScrollRect>();
            }

            return _scrollRect;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ScrollRect?.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        ScrollRect?.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollRect?.OnEndDrag(eventData);
    }

    public void OnScroll(PointerEventData eventData)
    {
        ScrollRect?.OnScroll(eventData);
    }
}
