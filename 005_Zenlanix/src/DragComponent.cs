/*
 * Lets items under a shared DragContainer be reordered by dragging. Starting a drag registers this
 * object in the container, and hovering another item moves the dragged object to that item's
 * sibling index. Ending the drag clears the registration.
 */
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragComponent : MonoBehaviour, IPointerEnterHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler
{
    protected DragContainer container;
    public bool interactable = true;

    protected virtual void Start()
    {
        // Searches this object first, then its parents.
        container = GetComponentInParent<DragContainer>();
        if (container == null)
        {
            Zenlanix.Tools.Logger.LogError("DragComponent: Container is null");
        }
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }

        if (container != null)
        {
            container.ObjectBeingDragged = gameObject;
        }
    }
    public virtual void OnDrag(PointerEventData data)
    {
        if (!interactable)
        {
            return;
        }
    }
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (!interactable || container == null)
        {
            return;
        }

        // Only the item that started the drag clears the registration.
        if (container.ObjectBeingDragged == gameObject)
        {
            container.ObjectBeingDragged = null;
        }
    }
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if (!interactable || container == null)
        {
            return;
        }

        GameObject draggingObj = container.ObjectBeingDragged;
        if (draggingObj != null && draggingObj != gameObject)
        {
            // Example: dragging the item at index 0 onto the one at index 2 moves it to index 2,
            // and the items at 1 and 2 move to 0 and 1.
            draggingObj.transform.SetSiblingIndex(transform.GetSiblingIndex());
        }
    }
    public virtual void OnPointerExit(PointerEventData eventData)
    {

    }
}
