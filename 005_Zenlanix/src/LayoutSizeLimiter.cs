/*
 * Keeps one edge of a resizable panel attached to a splitter drag component, and stops that edge
 * from shrinking the panel below a set fraction of a parent canvas. Awake takes the drag component
 * from a sibling LayoutSplitterReference. When soloScreen is set, OnEnable subscribes to the
 * splitter's motion event and places the chosen side once. While the splitter moves, a coroutine
 * calls SetSideAuto after every fixed update. SetSideAuto reads the splitter's local position,
 * size, padding and offset and passes them to SetTop, SetBottom, SetLeft or SetRight. Each setter
 * writes the new offset to myCanvas and copies it to the optional universal container.
 */
using System;
using System.Collections;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.Components.FlightView;
using Zenlanix.Tools.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This class is responsible for limiting the size of resizable panels that don't have a RectTransform that fullfills this functionality 
/// </summary>
public class LayoutSizeLimiter : MonoBehaviour
{
    /// <summary>
    /// Which edge of myCanvas follows the splitter; SetSideAuto switches on it to pick the axis and
    /// the setter.
    /// </summary>
    private enum Sides
    {
        up,
        down,
        left,
        right,
    }

    private float _minCanvasProportionStandalone;
    private float _minCanvasProportionMobile;

    /// <summary>
    /// Fraction of the parent canvas height (or width when useHeight is false) below which SetTop
    /// and SetBottom won't let the panel shrink; for example 0.25 with a parent 800 units tall
    /// gives a 200-unit minimum.
    /// </summary>
    [SerializeField, Range(0, 1)] private float minCanvasProportion;

    /// <summary>
    /// Read only through GetMaximumSize, which scales it against the parent the same way as the
    /// minimum.
    /// </summary>
    [SerializeField, Range(0, 1)] private float maxCanvasProportion;

    [SerializeField] private RectTransform myCanvas;
    [SerializeField] private RectTransform _universalContainer;

    // This is what the percentage numbers are relative to.
    [SerializeField] private RectTransform parentCanvas;

    /// <summary>
    /// Only when set does the component follow splitter motion and place its side on enable and
    /// disable.
    /// </summary>
    [SerializeField] private bool soloScreen;

//  This is here to set the limits on the size of the other set side:
    [SerializeField] private bool useHeight = true;

    [SerializeField] Sides sideToSet;

    /// <summary>
    /// When set, disabling zeroes the myCanvas offsets so the panel fills its anchors again, and
    /// the universal container follows.
    /// </summary>
    [SerializeField] private bool resetOnDisable;

    /// <summary>
    /// Handle of the running SetSideInMotion loop; while it is non-null, a motion start doesn't
    /// launch a second loop.
    /// </summary>
    private Coroutine _motionCoroutine;
    /// <summary>
    /// Cached view object rect found by SetBottom; while it is non-null, the lookup and view
    /// adjustments there are skipped.
    /// </summary>
    private RectTransform _viewObjectRectTransform;
    public float GetMinimumSize => minCanvasProportion * (useHeight ? parentCanvas.rect.height : parentCanvas.rect.width);
    public float GetMaximumSize => maxCanvasProportion * (useHeight ? parentCanvas.rect.height : parentCanvas.rect.width);
    
    /// <summary>
    /// This is the component that is responsible for moving this rect transform.
    /// </summary>
    public LayoutDragComponent dragComponent { get; private set; }


    private void Awake()
    {
        ExtensionMethods.HandleNullChecks(myCanvas, parentCanvas);
        // Awake runs before OnEnable, so the drag component is in place before OnEnable
        // subscribes; with no LayoutSplitterReference sibling, null is passed.
        Initialize(GetComponent<LayoutSplitterReference>()?.DragComponent);
    }

    public void Initialize(LayoutDragComponent dragComponent)
    {
        // Keeps the first non-null drag component, so a later call can't replace it; both stored
        // minimum proportions start from the serialized value.
        if (this.dragComponent == null) this.dragComponent = dragComponent;
        _minCanvasProportionStandalone = minCanvasProportion;
        _minCanvasProportionMobile = minCanvasProportion;
    }


    // Restricted Min & Max Splits
    private void OnEnable()
    {
        if (soloScreen)
        {
            if (dragComponent != null)
            {
                dragComponent.OnResizeInMotion += RespondToSplitterMovement;
            }

            SetSideAuto();
        }
    }

    private void OnDisable()
    {
        if (soloScreen)
        {
            if (dragComponent != null)
            {
                dragComponent.OnResizeInMotion -= RespondToSplitterMovement;
            }

            // The handle is cleared so a later motion event starts a fresh loop; StopAllCoroutines
            // ends every coroutine on this component, and a final SetSideAuto leaves the side at
            // the splitter's last position.
            _motionCoroutine = null;
            StopAllCoroutines();
            SetSideAuto();
        }

        if (resetOnDisable)
        {
            myCanvas.offsetMin = Vector2.zero;
            myCanvas.offsetMax = Vector2.zero;

            if (_universalContainer != null)
            {
                _universalContainer.offsetMin = myCanvas.offsetMin;
                _universalContainer.offsetMax = myCanvas.offsetMax;
            }
        }
    }

    /// <summary>
    /// Changes the live minimum used by GetMinimumSize and the value GetMinCanvasProportion
    /// returns.
    /// </summary>
    public void SetMinCanvasProportion(float proportion)
    {
        _minCanvasProportionStandalone = proportion;
        minCanvasProportion = proportion;
    }

    public float GetMinCanvasProportion()
    {
        return _minCanvasProportionStandalone;
    }

    /// <summary>
    /// Moves the panel's bottom edge to just above the splitter and returns the panel height minus
    /// the minimum size, measured after the move. With splitPosition 300, splitHeight 40 and
    /// splitOffset 10, offsetMin.y becomes 300 + 20 + 10 = 330; if the panel is then 150 tall
    /// against a 200 minimum, delta is -50, offsetMin is reset to zero, and -50 is returned.
    /// </summary>
    public float SetBottom(float splitPosition, float splitHeight, float splitOffset, RectTransform pageRectTransform = default)
    {
        float newMinY = splitPosition + splitHeight / 2 + splitOffset;

        Vector2 minOffset = new Vector2(myCanvas.offsetMin.x, newMinY);

        myCanvas.offsetMin = minOffset;

        float delta = Mathf.Abs(myCanvas.rect.size.y) - GetMinimumSize;

        if (pageRectTransform != default)
        {
            // A given page rect gets the negated offset, so panel (0, 330) gives page (0, -330);
            // the view-object lookup below is then skipped.
            pageRectTransform.offsetMin = -minOffset;
        }
        else
        {
            // The view object is looked up only while the cached reference is null; once it is
            // found, later calls skip this whole branch, so the isometric and flight view
            // adjustments run only on the call that finds it.
            if (_viewObjectRectTransform == null)
            {
                if (TryGetComponent(out LayoutContainerComponent layoutContainerComponent))
                {
                    if (layoutContainerComponent.gameObject != null)
                    {
                        if (layoutContainerComponent.CurrentViewObject != null)
                        {
                            if (layoutContainerComponent.CurrentViewObject.TryGetComponent(out _viewObjectRectTransform))
                            {
                                if (_viewObjectRectTransform.TryGetComponent(out IsometricViewPageComponent isometricViewPageComponent))
                                {
                                    _viewObjectRectTransform.offsetMin = -minOffset;
                                    isometricViewPageComponent.OnBottomPanelMove(minOffset.y);
                                }

                                if (_viewObjectRectTransform.TryGetComponent(out FlightViewViewer flightViewViewer))
                                {
                                    // A flight view is set to its own start offset instead of
                                    // following the panel; if both components are present, this
                                    // overwrites the negated offset set above.
                                    _viewObjectRectTransform.offsetMin = flightViewViewer.StartPositionOffsetMin;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Below the minimum, both offsetMin coordinates, x included, go back to zero, and the
        // delta computed before the reset is still returned.
        if (delta < 0)
        {
            myCanvas.offsetMin = new Vector2(0, 0);
        }

        // The container receives the final offset, after any reset.
        if (_universalContainer != null)
        {
            _universalContainer.offsetMin = myCanvas.offsetMin;
        }

        return delta;
    }

    /// <summary>
    /// Moves the top edge to just below the splitter by subtracting half the split height, so 500,
    /// 40 and 0 give offsetMax.y 480.
    /// </summary>
    public float SetTop(float splitPosition, float splitHeight, float splitOffset)
    {
        float newMaxY = splitPosition - splitHeight * .5f + splitOffset;
        Vector2 maxOffset = new Vector2(myCanvas.offsetMax.x, newMaxY);
        myCanvas.offsetMax = maxOffset;
        float delta = Mathf.Abs(myCanvas.rect.size.y) - GetMinimumSize;

        // A negative delta is the shortfall; subtracting it raises offsetMax.y by that amount, so
        // a panel 80 tall against a 100 minimum grows by 20 back to the minimum, while the
        // shortfall is still returned.
        if (delta < 0)
        {
            myCanvas.offsetMax -= new Vector2(0, delta);
        }


        if (_universalContainer != null)
        {
            _universalContainer.offsetMax = myCanvas.offsetMax;
        }

        return delta;
    }

    /// <summary>
    /// Same placement as SetBottom on the x axis: the left edge sits half the split width plus the
    /// offset past the splitter position. The returned value is the panel's width after the move,
    /// with no minimum subtracted.
    /// </summary>
    public float SetLeft(float splitPosition, float splitWidth, float splitOffset, bool minimize = false)
    {
        float newMinX = splitPosition + splitWidth / 2 + splitOffset;

        Vector2 minOffset = new Vector2(newMinX, myCanvas.offsetMin.y);
        myCanvas.offsetMin = minOffset;
        float delta = Mathf.Abs(myCanvas.rect.size.x);

        if (delta < 0)
        {
            myCanvas.offsetMin += new Vector2(delta, 0);
        }

        if (_universalContainer != null)
        {
            _universalContainer.offsetMin = myCanvas.offsetMin;
        }

        return delta;
    }

    /// <summary>
    /// The right edge sits half the split width before the splitter position, plus the offset;
    /// returns the panel's width after the move.
    /// </summary>
    public float SetRight(float splitPosition, float splitWidth, float splitOffset, bool minimize = false)
    {
        float newMaxX = splitPosition - splitWidth / 2 + splitOffset;

        Vector2 maxOffset = new Vector2(newMaxX, myCanvas.offsetMax.y);

        myCanvas.offsetMax = maxOffset;
        float delta = Mathf.Abs(myCanvas.rect.size.x);


        if (delta < 0)
        {
            myCanvas.offsetMax -= new Vector2(delta, 0);
        }

        if (_universalContainer != null)
        {
            _universalContainer.offsetMax = myCanvas.offsetMax;
        }

        return delta;
    }

    /// <summary>
    /// True starts the per-fixed-update loop unless one is already running; false stops it and
    /// applies the side once at the final splitter position.
    /// </summary>
    private void RespondToSplitterMovement(bool inmotion)
    {
        if (inmotion)
        {
            if (_motionCoroutine == null) _motionCoroutine = StartCoroutine(SetSideInMotion());
        }
        else
        {
            _motionCoroutine = null;
            StopAllCoroutines();
            SetSideAuto();
        }
    }

    /// <summary>
    /// Runs until stopped, re-applying the side after each physics step while the splitter is
    /// dragged.
    /// </summary>
    private IEnumerator SetSideInMotion()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            SetSideAuto();
        }
    }

    /// <summary>
    /// Same bottom placement as the down case of SetSideAuto, whatever sideToSet is, but lets a
    /// page rect be passed through to SetBottom; returns without effect when there is no drag
    /// component.
    /// </summary>
    public void SetSideAutoBottomOnRectTransform(RectTransform pageRectTransform = default)
    {
        if (dragComponent == null)
        {
            return;
        }

        float splitPosition = dragComponent.local.y;
        // Counts the splitter's rect height plus padding on both sides, so a 20-tall splitter with
        // padding 5 gives 30.
        float splitHeight = dragComponent.myRect.rect.height + dragComponent.GetPadding * 2;
        float splitOffset = dragComponent.GetOffset.y;

        float deltaBottom = SetBottom(
            splitPosition,
            splitHeight,
            splitOffset,
            pageRectTransform
        );
    }

    /// <summary>
    /// Reads y for up and down and x for left and right, and builds the split size the same way for
    /// each, as rect size plus twice the padding. Returns without effect when Awake found no drag
    /// component.
    /// </summary>
    private void SetSideAuto()
    {
        if (dragComponent == null)
        {
            return;
        }

        float splitPosition;
        float splitSize;
        float splitOffset;
        switch (sideToSet)
        {
            case Sides.up:
                splitPosition = dragComponent.local.y;
                splitSize = dragComponent.myRect.rect.height + dragComponent.GetPadding * 2;
                splitOffset = dragComponent.GetOffset.y;

                float deltaTop = SetTop(
                    splitPosition,
                    splitSize,
                    splitOffset
                );

                break;

            case Sides.down:
                splitPosition = dragComponent.local.y;
                splitSize = dragComponent.myRect.rect.height + dragComponent.GetPadding * 2;
                splitOffset = dragComponent.GetOffset.y;

                float deltaBottom = SetBottom(
                    splitPosition,
                    splitSize,
                    splitOffset
                );

                break;

            case Sides.left:
                splitPosition = dragComponent.local.x;
                splitSize = dragComponent.myRect.rect.width + dragComponent.GetPadding * 2;
                splitOffset = dragComponent.GetOffset.x;

                float deltaLeft = SetLeft(
                    splitPosition,
                    splitSize,
                    splitOffset
                );

                break;

            case Sides.right:
                splitPosition = dragComponent.local.x;
                splitSize = dragComponent.myRect.rect.width + dragComponent.GetPadding * 2;
                splitOffset = dragComponent.GetOffset.x;

                float deltaRight = SetRight(
                    splitPosition,
                    splitSize,
                    splitOffset
                );

                break;
        }
    }
}
