/*
 * Lets a monitor selection button be dragged to reorder it. OnBeginDrag records the button's
 * sibling index and the offset between its hover object and the cursor in world space. OnDrag
 * moves the hover object with the cursor, keeping that offset. OnEndDrag passes the start index
 * and the current sibling index to MonitorSelectionButton.Move, then eases the hover object back
 * to its resting place. _hasDragEnded blocks drag handling that arrives after the drag has ended,
 * and StopAllCoroutines calls keep two return animations from running at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using MonitorSelection;
using Zenlanix.Extensions;

public class MultiMonitorDragComponent : DragComponent
{
    [SerializeField] private MonitorSelectionButton _monitorSelectionButton;
    [SerializeField] private RectTransform _hoverObject;
    public RectTransform HoverObject { get => _hoverObject; }

    /// <summary>
    /// Per-frame lerp factor is Time.deltaTime times this; at 60 fps that is about 0.033 of the
    /// remaining distance each frame.
    /// </summary>
    private const float _resetMultiplier = 2f;
    private const float _speedMultiplier = 15f;
    /// <summary>
    /// Compared with the sibling index at drag end so Move knows where the button started.
    /// </summary>
    private int _startIndex;

    private Vector3 _screenPoint;
    private Vector3 _dragOffset;
    bool _hasDragEnded;

    void Awake()
    {   // Check for any serializefield nulls
        this.CheckForSerializeFieldNulls();
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (!interactable) return;
        _hasDragEnded = false;
        base.OnBeginDrag(eventData);

        //Starting index is record in case the object revets back to their origional position.
        _startIndex = transform.GetSiblingIndex();

        if (Camera.main != null)
        {
            Vector3 screenPos = _hoverObject.transform.position;
            _screenPoint = Camera.main.WorldToScreenPoint(screenPos);
            // The cursor is projected at the hover object's own screen depth. For example, if the
            // hover object is at world x 5 and the cursor maps to x 4, the offset is 1, and the
            // object then stays one unit right of the cursor instead of jumping onto it.
            _dragOffset = screenPos - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z));
        }

        // Stops a return animation still running from an earlier drag so it does not pull against
        // the cursor.
        StopAllCoroutines();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (!interactable) return;
        if (_hasDragEnded) return; //Must check for has drag ended because onDrag is being called after the onDragEnded event i.e. we need to not drag after drag has ended.
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z);
        if (Camera.main != null)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(mousePos) + _dragOffset;
            _hoverObject.transform.position = pos;
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (!interactable) return;
        if (_hasDragEnded) return;

        _hasDragEnded = true;
        base.OnEndDrag(eventData);

        // The current sibling index is read after base.OnEndDrag has run and is passed to Move
        // together with the index recorded at drag start.
        _monitorSelectionButton.Move(_startIndex, transform.GetSiblingIndex());

        ResetRectPosition();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (!interactable) return;

        if (container.ObjectBeingDragged != null)
        {
            StopAllCoroutines(); //Prevents hoverObj position lerping.

            // The position argument goes to PositionLerpTween, which only forwards eventData to
            // the base pointer-enter handling.
            PositionLerpTween(_hoverObject, container.ObjectBeingDragged.transform.position, eventData);
        }
    }

    IEnumerator PositionLerp()
    {
        // Each frame covers a deltaTime times 2 fraction of the remaining distance to zero, and
        // the loop ends only when local x is exactly 0.
        while (_hoverObject.localPosition.x != 0)
        {
            _hoverObject.localPosition = Vector3.Lerp(_hoverObject.localPosition, Vector3.zero, Time.deltaTime * _resetMultiplier);
            _hoverObject.offsetMin = Vector2.Lerp(_hoverObject.offsetMin, Vector2.zero, Time.deltaTime * _resetMultiplier);
            _hoverObject.offsetMax = Vector2.Lerp(_hoverObject.offsetMax, Vector2.zero, Time.deltaTime * _resetMultiplier);
            yield return null;
        }
    }

    void PositionLerpTween(Transform movingTransform, Vector3 position, PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
    }

    IEnumerator PositionLerp(Transform movingTransform, Vector3 position, PointerEventData eventData)
    {
        // Moves the transform until it is within 0.5 world units of the target on x, at deltaTime
        // times 30 per frame, then runs the base pointer-enter handling and snaps every button in
        // the container's SelectionPanelComponent back.
        while (Mathf.Abs(movingTransform.position.x - position.x) > 0.5f)
        {
            movingTransform.position = Vector3.Lerp(movingTransform.position, position, Time.deltaTime * _resetMultiplier * _speedMultiplier);
            yield return null;
        }

        base.OnPointerEnter(eventData);

        SelectionPanelComponent selectionPanelComponent = container.GetComponent<SelectionPanelComponent>();
        if (selectionPanelComponent != null)
        {
            for (int i = 0; i < selectionPanelComponent.MonitorSelectionButtons.Count; i++)
            {
                MonitorSelectionButton monitorSelectionButton = selectionPanelComponent.MonitorSelectionButtons[i];
                monitorSelectionButton.GetComponent<MultiMonitorDragComponent>().SnapResetRectPosition();
            }
        }
        else
        {
            Debug.LogError("MultiMonitorDragComponent: PositionLerp - SelectionPanelComponent is returning as null on the GetComponent<>() call.");
        }
    }

    void SnapResetRectPosition()
    {
        // The DOTween move lasts deltaTime times 14, about 0.23 seconds at 60 fps, while the
        // offsets are zeroed at once.
        DG.Tweening.ShortcutExtensions.DOLocalMove(_hoverObject, Vector3.zero, Time.deltaTime * _resetMultiplier * 7f);
        _hoverObject.offsetMin = Vector2.zero;
        _hoverObject.offsetMax = Vector2.zero;
    }

    public void ResetRectPosition()
    {
        // Stopping first ensures only one return lerp runs at a time.
        StopAllCoroutines();
        StartCoroutine(PositionLerp());
    }
}
