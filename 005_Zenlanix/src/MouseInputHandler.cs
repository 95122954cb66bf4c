/*
 * Turns EventSystem pointer callbacks on this UI object into plain C# events for left and right
 * press and release, pointer enter and exit, and per-frame hover, and keeps MouseIsOver for other
 * components such as ShotMenu.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class MouseInputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
    IPointerExitHandler
{
    [HideInInspector] public bool MouseIsOver;
    [HideInInspector] public bool Dragging;

    public event Action OnLeftClick;
    public event Action OnRightClick;
    public event Action OnLeftClickReleased;
    public event Action OnRightClickReleased;
    public event Action OnMouseHover;
    public event Action OnPointerEntered;
    public event Action OnPointerExited;


    public void SetMouseOver(bool over)
    {
        MouseIsOver = over;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Which button was pressed is read by polling Input for buttons going down this frame, not
        // from eventData.
        if (Input.GetMouseButtonDown(0))//LMB
        {
            OnLeftClick?.Invoke();
        }

        if (Input.GetMouseButtonDown(1)) //RMB
        {
            OnRightClick?.Invoke();
        }

        // Any press on this object arms release reporting in Update.
        Dragging = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseIsOver = true;
        OnPointerEntered?.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseIsOver = false;
        OnPointerExited?.Invoke();
    }

    void Update()
    {
        // Raised once per frame for as long as the pointer stays over the object.
        if (MouseIsOver)
            OnMouseHover?.Invoke();


        // Releases come from Input, so they fire wherever the pointer is when the button goes up,
        // but only after a press on this object.
        if (Dragging)
        {
            if (Input.GetMouseButtonUp(0)) //LMB
            {
                OnLeftClickReleased?.Invoke();
            }

            if (Input.GetMouseButtonUp(1)) //RMB
            {
                OnRightClickReleased?.Invoke();
            }
        }
    }
}
