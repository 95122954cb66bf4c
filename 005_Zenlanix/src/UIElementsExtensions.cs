using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenlanix.Tools;
using UniRx;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;
using Logger = Zenlanix.Tools.Logger;
using Object = UnityEngine.Object;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

// ReSharper disable once InconsistentNaming

/// <summary>
///     A collection of extensions for Unity's UIElements; it's assumed the caller of these methods is pinging the future
///     current structure of the API. Check these methods against the Unity.UIElements package updates for potential
///     breaking changes. <br />
/// </summary>
public static class UIElementsExtensions
{
    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered ClickEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<Unit> OnClickAsObservable(this Button container, bool stopPropagation = false)
    {
        // Each call creates its own Subject and registers a new callback that is never
        // unregistered. Calling this twice on one button makes two independent streams.
        // Subscribers never receive OnCompleted, because nothing completes the subject.
        var _subject = new Subject<Unit>();
        container.RegisterCallback<ClickEvent>(evt =>
        {
            // StopPropagation is captured once, when the callback is registered. It applies to
            // every click, whether or not anyone is subscribed. With no subscriber, the event is
            // still stopped and OnNext goes nowhere.
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(Unit.Default);
        });
        // AsUnitObservable hides the Subject, so callers cannot push values into it themselves.
        return _subject.AsUnitObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered ClickEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<Unit> OnClickAsObservable(this VisualElement container, bool stopPropagation = false)
    {
        // This is the VisualElement overload of the Button version above. A Button argument binds
        // to the more specific overload, but the behaviour of the two is the same.
        var _subject = new Subject<Unit>();
        container.RegisterCallback<ClickEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(Unit.Default);
        });
        return _subject.AsUnitObservable();
    }

    /// <summary>
    ///     Specialized extension on UIElement for right-clicking instances, given it does not provide a right-click event for
    ///     direct implementation. <br />
    /// </summary>
    /// <param name="container">Element with a registered ClickEvent.</param>
    /// <returns>OnNext is invoked whenever the desired UIElement is right-clicked</returns>
    public static IObservable<PointerDownEvent> OnContextClickAsObservable(this VisualElement container)
    {
        // No stopPropagation option is offered here. The pointer event always continues up the
        // chain.
        var _subject = new Subject<PointerDownEvent>();

        container.RegisterCallback<PointerDownEvent>(evt =>
        {
            // Button 0 is the primary button, and it is filtered out. Every other button
            // (secondary, middle, extra) is reported, not only the right one.
            if (evt.button == 0)
            {
                return;
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    /// Every wheel event is forwarded unfiltered, including ones with a zero delta.
    /// </summary>
    public static IObservable<WheelEvent> OnWheelAsObservable(this VisualElement container)
    {
        var _subject = new Subject<WheelEvent>();

        container.RegisterCallback<WheelEvent>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered MouseDownEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<PointerDownEvent> OnPointerDownAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        // A pointer-down stream registered this way runs alongside OnContextClickAsObservable. If
        // this one stops propagation, that only stops the event from travelling further; it does
        // not affect other callbacks on the same element.
        var _subject = new Subject<PointerDownEvent>();

        container.RegisterCallback<PointerDownEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered MouseDownEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<MouseDownEvent> OnMouseDownAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        var _subject = new Subject<MouseDownEvent>();

        container.RegisterCallback<MouseDownEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered PointerMoveEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<PointerMoveEvent> OnPointerMoveAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        var _subject = new Subject<PointerMoveEvent>();

        container.RegisterCallback<PointerMoveEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered MouseMoveEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<MouseMoveEvent> OnMouseMoveAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        var _subject = new Subject<MouseMoveEvent>();

        container.RegisterCallback<MouseMoveEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered PointerUpEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<PointerUpEvent> OnPointerUpAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        var _subject = new Subject<PointerUpEvent>();

        container.RegisterCallback<PointerUpEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has been clicked. <br />
    /// </summary>
    /// <param name="container">Element with a registered MouseUpEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the desired UIElement is clicked</returns>
    public static IObservable<MouseUpEvent> OnMouseUpAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        var _subject = new Subject<MouseUpEvent>();

        container.RegisterCallback<MouseUpEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement has the mouse hovered over itself. <br />
    /// </summary>
    /// <param name="container">Element with a registered PointerOverEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked whenever the mouse is over container</returns>
    public static IObservable<PointerOverEvent> OnMouseOverAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        var _subject = new Subject<PointerOverEvent>();

        container.RegisterCallback<PointerOverEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement no longer has the mouse hovered over itself. <br />
    /// </summary>
    /// <param name="container">Element with a registered PointerOutEvent.</param>
    /// <param name="stopPropagation">
    ///     Whether the callback should continue up the event chain once invoked; otherwise, does
    ///     nothing.
    ///     This setting is ignored when composing multiple callbacks through Rx streams.
    /// </param>
    /// <returns>OnNext is invoked mouse is no longer over container</returns>
    public static IObservable<PointerOutEvent> OnMouseOutAsObservable(
        this VisualElement container,
        bool stopPropagation = false
    )
    {
        var _subject = new Subject<PointerOutEvent>();

        container.RegisterCallback<PointerOutEvent>(evt =>
        {
            if (stopPropagation)
            {
                evt.StopPropagation();
            }

            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }


    /// <summary>
    ///     Tracks where on the Y-axis a MouseClick was registered relative to the UIElement. <br />
    /// </summary>
    public enum ClickPosition
    {
        TopOrRight, //0
        BottomOrLeft, // 1
    }

    /// <summary>
    ///     Returns an Observable that signals when an element has been clicked on its top or bottom (y-axis). <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <param name="axis">The alignment of the container (horizontal or vertical) for determining which movement to use.</param>
    /// <returns>OnNext is invoked whenever </returns>
    public static IObservable<ClickPosition> OnClickLocationAsObservable(
        this VisualElement container,
        RectTransform.Axis axis = RectTransform.Axis.Vertical
    )
    {
        // The click position is converted to the container's own space before comparing. This is
        // needed because evt.position is in panel space.
        var _subject = new Subject<ClickPosition>();
        container.RegisterCallback<ClickEvent>(evt =>
        {
            var localPosition = container.WorldToLocal(evt.position);
            // Only the vertical axis emits a value. On any other axis the midpoint test runs, but
            // its result is discarded, so the stream stays silent.
            if (axis == RectTransform.Axis.Vertical)
            {
                // A click exactly on the midpoint counts as BottomOrLeft, because the test is a
                // strict less-than.
                _subject.OnNext(
                    IsPointAboveMidpoint(new Rect(Vector2.zero, container.layout.size), localPosition)
                        ? ClickPosition.TopOrRight
                        : ClickPosition.BottomOrLeft
                );
            }
            else
            {
                IsPointAboveMidpoint(container.localBound, localPosition);
            }
        });
        return _subject.AsObservable();
    }


    /// <summary>
    ///     Returns an Observable that signals when a UIElement Toggle value changes. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever the Toggle UIElement value changes</returns>
    public static IObservable<ChangeEvent<bool>> OnValueChangeObservable(this Toggle container)
    {
        var _subject = new Subject<ChangeEvent<bool>>();
        container.RegisterCallback<ChangeEvent<bool>>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement DropdownField value changes. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever the DropdownField UIElement value changes</returns>
    public static IObservable<ChangeEvent<string>> OnValueChangeObservable(this DropdownField container)
    {
        var _subject = new Subject<ChangeEvent<string>>();
        container.RegisterCallback<ChangeEvent<string>>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement Slider value changes. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever the Slider UIElement value changes</returns>
    public static IObservable<ChangeEvent<Vector2>> OnValueChangeObservable(this MinMaxSlider container)
    {
        var _subject = new Subject<ChangeEvent<Vector2>>();
        container.RegisterCallback<ChangeEvent<Vector2>>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement TextField value changes on a per-letter basis. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever the TextField UIElement value changes</returns>
    public static IObservable<ChangeEvent<string>> OnValueChangeObservable(this TextField container)
    {
        var _subject = new Subject<ChangeEvent<string>>();
        container.RegisterCallback<ChangeEvent<string>>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a TextField panel has been focused. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever the text field has been clicked into.</returns>
    public static IObservable<FocusEvent> OnFocusObservable(this TextField container)
    {
        var _subject = new Subject<FocusEvent>();
        container.RegisterCallback<FocusEvent>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a TextField panel has been focused. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangePositionEvent.</param>
    /// <returns>OnNext is invoked whenever the text field has been clicked into.</returns>
    public static IObservable<FocusInEvent> OnFocusInObservable(this TextField container)
    {
        var _subject = new Subject<FocusInEvent>();
        container.RegisterCallback<FocusInEvent>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a TextField panel has been focused. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangePositionEvent.</param>
    /// <returns>OnNext is invoked whenever the text field has been clicked into.</returns>
    public static IObservable<FocusOutEvent> OnFocusOutObservable(this TextField container)
    {
        var _subject = new Subject<FocusOutEvent>();
        container.RegisterCallback<FocusOutEvent>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement SliderInt value changes. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever the SliderInt UIElement value changes</returns>
    public static IObservable<ChangeEvent<int>> OnValueChangeObservable(this SliderInt container)
    {
        var _subject = new Subject<ChangeEvent<int>>();
        container.RegisterCallback<ChangeEvent<int>>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals when a UIElement Foldout value changes. <br />
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever the Foldout UIElement value changes</returns>
    public static IObservable<ChangeEvent<bool>> OnValueChangeObservable(this Foldout container)
    {
        var _subject = new Subject<ChangeEvent<bool>>();
        container.RegisterCallback<ChangeEvent<bool>>(evt =>
        {
            _subject.OnNext(evt);
        });
        return _subject.AsObservable();
    }

    /// <summary>
    ///     Returns an Observable that signals that the container instance is painted and ready.
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>OnNext is invoked whenever </returns>
    public static IObservable<Unit> OnInitialized(this VisualElement container)
    {
        // Observable.Create defers the check until subscription. Each subscriber checks the
        // current layout on its own, instead of relying on a snapshot taken when this method was
        // called.
        return Observable.Create<Unit>(observer =>
        {
            // If the element has already been laid out, the observer gets one value and completes
            // at once. In that case nothing polls the width.
            if (container.IsInitialized())
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                return Disposable.Empty;
            }

            // ObserveEveryValueChanged polls the width every frame until the subscription is
            // disposed. The inner subscription is returned so that disposing the outer one stops
            // the polling.
            return container.ObserveEveryValueChanged(x => x.localBound.width).Subscribe(width =>
            {
                // NaN means layout has not resolved yet. The first real width, zero included,
                // counts as initialized.
                if (!Single.IsNaN(width))
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
            });
        });
    }

    /// <summary>
    ///     Check whether the UIElement has been painted since its default localBound is Single.NaN.
    /// </summary>
    /// <param name="container">Element with a registered ChangeEvent.</param>
    /// <returns>True if initialized; otherwise, false.</returns>
    public static bool IsInitialized(this VisualElement container)
    {
        // A width of 0 still counts as initialized. Only NaN marks an element that has not been
        // laid out.
        return !Single.IsNaN(container.localBound.width);
    }

    /// <summary>
    ///     Helper method for checking whether a point is above the midpoint in a square/rect.
    /// </summary>
    /// <param name="rect"> Size of the square.</param>
    /// <param name="point"> Point with [-sizeOfSquare, sizeOfSquare] coordinates.</param>
    /// <returns>True if the point lies above the rect's vertical midpoint.</returns>
    private static bool IsPointAboveMidpoint(Rect rect, Vector2 point)
    {
        // In UI Toolkit, y grows downward. So "above the midpoint" means a smaller y. Example: for
        // a rect at (0,0) with size 100x40, the midpoint y is 20, and a point at y = 10 is above
        // it.
        Vector2 midpoint = rect.position + 0.5f * rect.size;
        return (point - midpoint).y < 0;
    }

    /// <summary>
    ///     Performs a linear search to remove all child UIElements of a container.
    /// </summary>
    /// <remarks>DOES not remove the content of a sub-UIElement</remarks>
    /// <param name="container">UIElement</param>
    public static void RemoveAllChildren(this VisualElement container)
    {
        if (container.childCount > 0)
        {
            // The children are copied with ToList first, because RemoveFromHierarchy changes the
            // collection while the loop runs. The removed children keep their own subtrees.
            foreach (VisualElement child in container.Children().ToList())
            {
                child.RemoveFromHierarchy();
            }
        }
    }


    /// <summary>
    ///     Performs a translation of a UIElement position from one space to a out UIElement position in another space.
    /// </summary>
    /// <param name="container">Element with a position needing translation.</param>
    /// <param name="toSpace">The UIElement space the container's position will be translated to.</param>
    /// <returns>A Vector2 in the toSpace's coordinate system</returns>
    public static Vector2 FromLocalToLocal(this VisualElement container, VisualElement toSpace, Vector2 position)
    {
        // The point goes through world space, so both elements must be in the same panel for the
        // result to mean anything.
        return toSpace.WorldToLocal(container.LocalToWorld(position));
    }

    /// <summary>
    ///     Calculates the maximum allowable width of a UIElement that will align the UIELement's bounds inside of its parent.
    /// </summary>
    /// <param name="container">Element with a position needing translation.</param>
    /// <param name="value">The position that will be used as the anchor for determining alignment.</param>
    public static void PositionHorizontallyWithinParent(this VisualElement container, float value)
    {
        // This method requires a parent, and the parent needs a resolved width. If that width is
        // zero, the division yields Infinity or NaN.
        float parentWidth = container.parent.resolvedStyle.width;
        // Half the element's width is expressed as a percentage of the parent's width. Example: an
        // element 100 wide in a 400 wide parent gives 12.5. With a value of 50, left becomes
        // 37.5%, which centres the element on the 50% mark.
        float maxAllowableWidth = (container.resolvedStyle.width * 0.5f) / parentWidth * 100;
        container.style.left = Length.Percent(value - maxAllowableWidth);
    }

    /// <summary>
    ///     Performs a conversion from screen space to local elements space.
    /// </summary>
    /// <param name="container">Target UIElement.</param>
    /// <param name="position">Screen space coordinates.</param>
    /// <returns>Local element coordinates in the same panel.</returns>
    public static Vector2 ScreenToLocal(this VisualElement container, Vector2 position, bool invertYAxis = false)
    {
        // The element must already be attached to a panel, because the conversion needs
        // container.panel.
        Vector2 panelPosition = RuntimePanelUtils.ScreenToPanel(container.panel, position);
        if (invertYAxis)
        {
            // The flip uses the element's own height, not the screen's height. The point is
            // flipped before the conversion to local space.
            panelPosition.y = container.resolvedStyle.height - panelPosition.y;
        }

        return container.WorldToLocal(panelPosition);
    }

    /// <summary>
    ///     Allows an image change without needing to manually call the returned StyleBackground.
    /// </summary>
    /// <param name="container">UIElement for modification.</param>
    /// <param name="image">Image to render.</param>
    public static void SetBackgroundImage(this VisualElement container, Sprite image)
    {
        // The existing Background is read and then written back. This keeps its other fields while
        // replacing only the sprite.
        Background background = container.style.backgroundImage.value;
        background.sprite = image;
        container.style.backgroundImage = background;
    }

    /// <summary>
    ///     Allows for a color change without modifying a parameter's values.
    /// </summary>
    /// <param name="container">UIElement for modification.</param>
    /// <param name="color">Color to render.</param>
    /// <param name="alpha">For configuring the alpha within the color param; if passed -1 or less, it is skipped.</param>
    public static void SetBackgroundColor(this VisualElement container, Color color, float alpha = -1)
    {
        StyleColor background = container.style.backgroundColor;

        // Any alpha above -1 overrides color.a. The value is not clamped, so it should stay
        // between 0 and 1. The default of -1 keeps the colour's own alpha.
        if (alpha > -1)
        {
            color.a = alpha;
        }

        background.value = color;
        container.style.backgroundColor = background;
    }

    public static float Alpha(this VisualElement container)
    {
        // This reads the inline style, not resolvedStyle. An opacity that comes only from a
        // stylesheet is not seen here.
        return container.style.opacity.value;
    }

    public static Vector2 Position(this VisualElement container, bool worldSpace = false)
    {
        // In local mode, left and top come from inline styles only. The numbers are read as-is,
        // whatever their unit, so a percentage value comes back as a bare number.
        return worldSpace
            ? container.LocalToWorld(Vector3.zero)
            : new Vector2(container.style.left.value.value, container.style.top.value.value);
    }

    public static void SetPosition(this VisualElement container, Vector2 position, bool worldSpace = false)
    {
        // The given values are written as inline left and top in pixels. In world space, the
        // position is first turned into the matching left and top offsets.
        if (worldSpace)
        {
            Vector2 current = container.parent.WorldToLocal(container.LocalToWorld(Vector2.zero));
            position = container.Position() + container.parent.WorldToLocal(position) - current;
        }

        container.style.left = position.x;
        container.style.top = position.y;
    }

    /// <summary>
    ///     This method handles the transform.rotation from having to be explicitly typed each time.
    /// </summary>
    /// <param name="container">UIElement for modification.</param>
    /// <returns>EulerZ angle</returns>
    public static float Rotation(this VisualElement container) // Z-Axis rotation
    {
        // Euler angles from a quaternion come back in the range 0 to 360. An angle of -30 set
        // earlier reads back as 330.
        return container.transform.rotation.eulerAngles.z;
    }

    /// <summary>
    ///     This method handles the transform.rotation for the Z axis from having to be explicitly typed each time.
    /// </summary>
    /// <param name="container">UIElement for modification.</param>
    /// <param name="angle">EulerZ angle</param>
    public static void Rotation(this VisualElement container, float angle) // Z-Axis rotation
    {
        // Any X or Y rotation is replaced by zero. Only the Z angle survives.
        container.transform.rotation = Quaternion.Euler(0, 0, angle);
    }


    public static void SetBorderWidth(this VisualElement container, float width)
    {
        container.style.borderTopWidth = width;
        container.style.borderRightWidth = width;
        container.style.borderBottomWidth = width;
        container.style.borderLeftWidth = width;
    }

    /// <summary>
    ///     Use display parameter to avoid negative .SetActive checks in the container namespace.
    /// </summary>
    public static void SetDisplay(this VisualElement container, bool visible)
    {
        StyleEnum<DisplayStyle> displayStyle = container.style.display;
        // DisplayStyle.None removes the element from layout, not only from view. Showing it again
        // always uses Flex.
        displayStyle.value = visible ? DisplayStyle.Flex : DisplayStyle.None;
        container.style.display = displayStyle;
    }

    public static void SetOpacity(this VisualElement container, float value)
    {
        container.style.opacity = value;
    }

    /// <summary>
    /// StyleLength is a struct, so it is taken by reference and the caller's value is scaled.
    /// </summary>
    public static void Scale(this ref StyleLength container, float value)
    {
        container.value = container.value.value * value;
    }

    public static void SetScale(this ref StyleScale container, float value)
    {
        container = new StyleScale(new Scale(Vector3.one * value));
    }

    public static Vector2 Size(this VisualElement container)
    {
        // Width and height are read from inline styles only. An element sized only by a stylesheet
        // or by layout returns their unset defaults.
        return new Vector2(container.style.width.value.value, container.style.height.value.value);
    }

    private static int CalculateGCD(int a, int b)
    {
        a = Math.Abs(a);
        b = Math.Abs(b);

        // This is Euclid's algorithm. Example: GCD(12, 18) gives 18→12→6→0, so the result is 6.
        // GCD(0, 0) returns 0.
        while (b != 0)
        {
            int temp = b;
            b = a % b;
            a = temp;
        }

        return a;
    }

    /// <summary>
    /// This is a binary search on the square side, so that roughly n squares tile a w by h area.
    /// The result is then widened so that whole squares fill the tighter axis.
    /// </summary>
    private static float BestSquare(float w, float h, int n, int maxIterations = 1000)
    {
        var high = Math.Max(w, h);
        float low = 0;
        float epsilon = 0.000001f;

        for (int i = 0; i < maxIterations; i++)
        {
            float mid = (low + high) * 0.5f;
            // Example: w = 100, h = 50, mid = 25 gives 4 × 2 = 8 squares.
            int squareCount = Mathf.FloorToInt(w / mid) * Mathf.FloorToInt(h / mid);
            // The search stops early either on an exact count or when the interval collapses below
            // epsilon.
            if (Math.Abs(high - low) < epsilon || squareCount == n)
            {
                // Example: w = 100, h = 50, with n = 8 reached at mid = 25, gives min(100/4, 50/2)
                // = 25. If mid is larger than w or h, Floor gives 0, and the division yields
                // Infinity.
                return Mathf.Min(w / Mathf.Floor(w / mid), h / Mathf.Floor(h / mid));
            }

            // Too many squares means the side is too small, so the lower bound moves up.
            if (squareCount > n)
            {
                low = mid;
            }
            else
            {
                high = mid;
            }
        }

        // This fallback uses low. If low is still 0, w / low is infinite, and Floor(Infinity)
        // leads to a result of 0 or NaN.
        return Mathf.Min(w / Mathf.Floor(w / low), h / Mathf.Floor(h / low));
    }

    public static float CalculateElementSideLength(this VisualElement container, Vector2 rect, int rows, int columns)
    {
        float currentSideLength = container.style.width.value.value;

        float width = rect.x;
        float height = rect.y;
        // The square count comes from the number of the parent's children, not from rows ×
        // columns. This requires a parent.
        int totalSquares = container.parent.childCount;
        return BestSquare(width, height, totalSquares);
    }


    /// <summary>
    ///     Resizes the UIELement with the specific 2d aspect ratio.
    /// </summary>
    /// <param name="container">UIElement entry point.</param>
    /// <param name="size">The size of the UIElement instance (width, height).</param>
    /// <param name="aspectRatio">The aspect ratio to maintain (width, height).</param>
    /// <param name="scale">Modification between 0 and 1.</param>
    /// <param name="maintainAspectRatio">Whether the 2d aspect ratio should be mainted.</param>
    /// <param name="ratioFlexType">Ratio flex based on the parent UIElement.</param>
    /// <param name="wholeNumbers">If the returning values must be whole integers to satisfy pixel levels.</param>
    /// <returns>A Vector2 instance.</returns>
    /// <remarks>
    ///     DEPRECIATION NOTICE, PLEASE CONVERT TO LINQ. Source:
    ///     https://forum.unity.com/threads/uielements-aspect-ratio-keeper.662174/ <br /><br />
    /// </remarks>
    public static Vector2 RedrawAspectRatio(this VisualElement container, Vector2 size, float aspectRatio,
        float scale, bool maintainAspectRatio = true, RatioFlexEnum.RatioFlex ratioFlexType = RatioFlexEnum.RatioFlex.Auto, bool wholeNumbers = false)
    {
        Vector2 resizedSize = size;
        resizedSize *= scale;

        float x = resizedSize.x;
        float y = resizedSize.y;

        if (maintainAspectRatio)
        {
            switch (ratioFlexType)
            {
                case RatioFlexEnum.RatioFlex.Auto:
                    // In Auto mode the diagonal length is used. Example: size (3,4) with ratio 2
                    // gives x = 2.5 and y = 10. The proportions are not kept.
                    x = resizedSize.magnitude / aspectRatio;
                    y = resizedSize.magnitude * aspectRatio;
                    break;
                case RatioFlexEnum.RatioFlex.ParentWidth:
                    // ParentWidth keeps the scaled width and derives the height. Example: x = 200
                    // with ratio 2 gives y = 100.
                    y = x / aspectRatio;
                    break;
                case RatioFlexEnum.RatioFlex.ParentHeight:
                    // ParentHeight keeps the scaled height and derives the width by dividing.
                    // Example: y = 100 with ratio 2 gives x = 50.
                    x = y / aspectRatio;
                    break;
            }
        }

        resizedSize = new Vector2(x, y);

        // Initial check if floats support a whole number...
        container.style.width = new StyleLength(wholeNumbers ? Mathf.FloorToInt(resizedSize.x) : resizedSize.x);
        // With wholeNumbers set, the style gets floored values. The returned vector still holds
        // the unfloored ones.
        container.style.height = new StyleLength(wholeNumbers ? Mathf.FloorToInt(resizedSize.y) : resizedSize.y);
        return resizedSize;
    }

    /// <summary>
    ///     Maintains a TextElement's font size relative to its parent container's size.
    /// </summary>
    /// <param name="container">Element type TextElement</param>
    /// <param name="parentSize">
    ///     The parent's size - can also be the container's width/height if it has no parent yet (at the root
    ///     level).
    /// </param>
    /// <param name="fontScale">
    ///     The font scale, determined when calling container.resolvedStyle.fontSize, as well as the relative
    ///     size the text should maintain at all times
    /// </param>
    /// <param name="fontPadding">Allows the developer to add more or less whitespace around the text element when resizing.</param>
    /// <param name="text">The text content.</param>
    /// <remarks>
    ///     DEPRECIATION NOTICE, PLEASE CONVERT TO LINQ. Source:
    ///     https://forum.unity.com/threads/best-way-to-resize-ui-element-features.855027/<br /><br />
    /// </remarks>
    public static float ResizeFont(this TextElement container, Vector2 parentSize, float fontScale, float fontPadding,
        string text = "")
    {
        // Without a font asset the text cannot be measured, so the given scale is returned
        // unchanged and the style is left alone.
        if (container.resolvedStyle.unityFontDefinition.fontAsset == null)
        {
            return fontScale;
        }

        Vector2 size = container.MeasureTextSize(text, 0, VisualElement.MeasureMode.Undefined, 0,
            VisualElement.MeasureMode.Undefined);
        // An empty text measures as 0, so these ratios become Infinity. Infinity times zero
        // padding yields NaN, which is caught below.
        float widthRatio = parentSize.x / size.x;
        float heightRatio = parentSize.y / size.y;
        float ratio = Mathf.Min(widthRatio, heightRatio);
        // The tighter axis wins. Example: parent (200,50), text (100,10), and padding 0.9 give a
        // ratio of min(2, 5) = 2, so the scale is multiplied by 1.8.
        fontScale *= ratio * fontPadding;

        if (float.IsNaN(fontScale) || float.IsInfinity(fontScale))
        {
            // NaN or Infinity resets the scale to 1 and leaves the font size untouched.
            return 1;
        }

        // The size is based on the parent's width alone, even if the height ratio was the limiting
        // one.
        var calculatedFontSize = parentSize.x * fontScale;
        container.style.fontSize = new StyleLength(calculatedFontSize);

        return fontScale;
    }

    /// <summary>
    ///     Maintains a UIElement's font size relative to its parent container's size.
    /// </summary>
    /// <param name="container">Element type UIElement; typically wants to be of type Label or Text</param>
    /// <param name="parentSize">
    ///     The parent's size - can also be the container's width/height if it has no parent yet (at the root
    ///     level).
    /// </param>
    /// <param name="fontScale">
    ///     The font scale, determined when calling container.resolvedStyle.fontSize, as well as the relative
    ///     size the text should maintain at all times
    /// </param>
    public static void ResizeFont(this VisualElement container, Vector2 parentSize, float fontScale)
    {
        // The font size is a percentage of the smaller side. Example: parent (800,600) with scale
        // 5 gives 600 × 0.01 × 5 = 30.
        float fontMultiplier = Math.Min(parentSize.x, parentSize.y) * 0.01f * fontScale;

        // If the new size matches the current inline size, nothing is written. This avoids
        // repeated style writes on every call.
        if (float.IsNaN(fontMultiplier) || (StyleLength)fontMultiplier == container.style.fontSize)
        {
            return;
        }

        container.style.fontSize = new StyleLength(fontMultiplier);
    }

    public static void ResizeFont(this TextElement container, Vector2 parentSize, float fontScale, string text)
    {
        // On first run: set the font size to the average character width of the text
        container.style.fontSize = (StyleLength)GetCharacterWidth(container, text).x;
        // The measurement uses the font size just set from the average glyph. This gives a
        // baseline for the width check.
        Vector2 size = container.MeasureTextSize(text, parentSize.x, VisualElement.MeasureMode.Undefined, 0,
            VisualElement.MeasureMode.Undefined);

        var maxDamping = 1.0f;
        if (size.x > parentSize.x)
        {
            // Text that is too wide shrinks the result in proportion. Example: a 300 wide text in
            // a 200 wide parent gives a damping of about 0.667.
            maxDamping = parentSize.x / size.x;
        }

        // This is ten times the factor used in the VisualElement overload. Example: parent
        // (200,100), scale 1, and no damping give 10.
        float fontMultiplier = Math.Min(parentSize.x, parentSize.y) * 0.1f * fontScale * maxDamping;

        if (float.IsNaN(fontMultiplier) || (StyleLength)fontMultiplier == container.style.fontSize)
        {
            return;
        }

        container.style.fontSize = new StyleLength(fontMultiplier);
    }

    /// <summary>
    ///     Provides the total width of a textElement
    /// </summary>
    /// <param name="textElement">TextElement whose font is used for measuring.</param>
    /// <param name="chr">Message to check; 'SUBMIT' is suggested as it has proper ascender & descender height.</param>
    public static Vector2 GetCharacterWidth(TextElement textElement, string chr = "SUBMIT")
    {
        // A separate element with the same font is measured, so the caller's text and layout are
        // not touched.
        TextElement element = new TextElement();
        element.style.unityFontDefinition = textElement.resolvedStyle.unityFontDefinition;
        List<Vector2> characterSizes = new List<Vector2>();
        foreach (char c in chr)
        {
            element.text = c.ToString();
            Vector2 size = element.MeasureTextSize(c.ToString(), 0, VisualElement.MeasureMode.Undefined, 0,
                VisualElement.MeasureMode.Undefined);
            characterSizes.Add(size);
        }

        // An empty string gives a count of zero, so the division yields NaN components.
        Vector2 avg = characterSizes.Aggregate(Vector2.zero, (current, vector) => current + vector) /
                      characterSizes.Count;
        Logger.Log(($"[{chr}] Character size: {avg}".Bold().Orange()));
        return avg;
    }


    /// <summary>
    ///     The same fade for callers that keep no tweener; with quarterSecondDelay the fade starts after that
    ///     many seconds.
    /// </summary>
    public static void FadeToAndSetInteractive(this VisualElement container, float alpha, bool isInteractive = true,
        float duration = .5f, Ease easing = Ease.Linear, float quarterSecondDelay = 0f)
    {
        Tweener tweener = null;
        if (quarterSecondDelay <= 0f)
        {
            container.FadeToAndSetInteractive(alpha, isInteractive, ref tweener, duration, easing);
            return;
        }

        Observable.Timer(TimeSpan.FromSeconds(quarterSecondDelay)).ObserveOnMainThread()
            .Subscribe(_ => container.FadeToAndSetInteractive(alpha, isInteractive, ref tweener, duration, easing));
    }

    /// <summary>
    ///     Adjusts the UIElement opacity over a configurable time frame and optional easing.
    /// </summary>
    /// <param name="container">Element to fade out.</param>
    /// <param name="alpha">Alpha to slowly fade to (0f) to (1f)</param>
    /// <param name="isInteractive">Whether the container is interactive - toggles pickingMode</param>
    /// <param name="duration">Controls the time it takes for the UIElement to fade either way.</param>
    /// <param name="easing">Easing function for performing the fade in/out.</param>
    /// <param name="tweener">The Tweener instance passed in.</param>
    /// <remarks>The parameter `isInteractive` refers to having to handle scene UI buttons.</remarks>
    /// <remarks>
    ///     DEPRECIATION NOTICE, PLEASE CONVERT TO LINQ. Source:
    ///     https://forum.unity.com/forums/unity-2022-3-lts-releases.158/ or https://forum.unity.com/threads/practical-use-of-dotweening-in-unity-ui-toolkit.1302198/ <br /><br />
    /// </remarks>
    public static void FadeToAndSetInteractive(this VisualElement container, float alpha, bool isInteractive,
        ref Tweener tweener, float duration = .5f, Ease easing = Ease.Linear)
    {
        // We can override any easing function as long as the params are correct and it results in a number.
        if (tweener != null && tweener.IsActive())
        {
            // The previous tween is paused, not killed. It stays alive and holds its position, so
            // the new tween starts from the current opacity.
            tweener.Pause();
        }

        // The getter reads the inline opacity. If opacity was never set inline, the tween may
        // start from the unset value and not from the opacity shown on screen.
        tweener = DOTween.To(
                () => container.Alpha(), // Which value are we modifying?
                val => container.style.opacity = val, // Mutation
                alpha, // Ease to alpha
                duration
            )
            .SetEase(easing);

        // Picking mode switches at once, before the fade runs. An element fading out stops taking
        // input immediately.
        container.pickingMode = isInteractive ? PickingMode.Position : PickingMode.Ignore;
    }


    /// <summary>
    ///     Adjusts the UIElement's position (x, y) over a configurable time frame, optional axes, and optional easing.
    /// </summary>
    /// <param name="container">Element to move.</param>
    /// <param name="moveTo">
    ///     Point of origin for the UIElement's final resting position; TWO_VALUES ? (x, y). Pass in a -1 for
    ///     either axis to ignore it.
    /// </param>
    /// <param name="interactive">Whether the container is interactive - toggles pickingMode</param>
    /// <param name="duration">Controls the time it takes for the UIElement to move.</param>
    /// <param name="easing">Easing function for performing the movement.</param>
    /// <param name="tweener">The Tweener instance passed in.</param>
    /// <remarks>
    ///     DEPRECIATION NOTICE, PLEASE CONVERT TO LINQ. Source:
    ///     https://forum.unity.com/threads/practical-use-of-dotweening-in-unity-ui-toolkit.1302198/#post-9266112 <br /><br />
    /// </remarks>
    public static void MoveToAndSetInteractivity(this VisualElement container, Vector2 moveTo, bool interactive,
        ref Tweener tweener, float duration = 0.5f, Ease easing = Ease.Linear)
    {
        // We can override any easing function as long as the params are correct and it results in a number.
        if (tweener != null && tweener.IsActive())
        {
            tweener.Pause();
        }

        var keepX = moveTo.x == -1;
        var keepY = moveTo.y == -1;
        tweener = DOTween.To(
                () => container.Position(), // Which value are we modifying
                position =>
                {
                    // The -1 check applies to the target, so an axis passed as -1 is never written
                    // and stays put.
                    if (!keepX)
                    {
                        container.style.left = position.x;
                    }

                    if (!keepY)
                    {
                        container.style.top = position.y;
                    }
                }, // Mutation
                moveTo, // Ease to the target position
                duration
            )
            .SetEase(easing);

        container.pickingMode = interactive ? PickingMode.Position : PickingMode.Ignore;
    }

    /// <summary>
    ///     Adjusts the UIElement's rotation (Z axis) over a configurable time frame and optional easing.
    /// </summary>
    /// <param name="container">Element to rotate.</param>
    /// <param name="rotateTo">
    ///     Point of degrees for rotating the UIElement: direction changes based on sign; ONE_VALUE ? (angle).
    /// </param>
    /// <param name="interactive">Whether the container is interactive - toggles pickingMode</param>
    /// <param name="duration">Controls the time it takes for the UIElement to rotate.</param>
    /// <param name="easing">Easing function for performing the rotation.</param>
    /// <param name="tweener">The Tweener instance passed in.</param>
    /// <remarks>
    ///     DEPRECIATION NOTICE, PLEASE CONVERT TO LINQ. It's better to perform this logic on a Dirtying by animation;
    ///     Source: https://forum.unity.com/threads/practical-use-of-dotweening-in-unity-ui-toolkit.1302198/#post-9266112 <br /><br />
    /// </remarks>
    public static void RotateToAndSetInteractivity(this VisualElement container, float rotateTo, bool interactive,
        ref Tweener tweener, float duration = 0.5f, Ease easing = Ease.Linear)
    {
        // We can override any easing function as long as the params are correct and it results in a number.
        if (tweener != null && tweener.IsActive())
        {
            tweener.Pause();
            // Completing the old tween jumps it to its end rotation first. The new relative
            // rotation then builds on the finished angle.
            tweener.Complete();
        }

        // The tween runs from 0 to rotateTo, and each step adds only the change since the last
        // step. The rotation is therefore relative to the current angle. Example: at 30 with
        // rotateTo 90, the element ends at 120.
        float startValue = 0;
        float diff = 0;
        tweener = DOTween.To(
                () => startValue, // Which value are we modifying
                angle =>
                {
                    diff = angle - startValue;
                    startValue = angle;
                    container.Rotation(container.Rotation() + diff);
                }, // Mutation
                rotateTo, // Ease to X Degrees.
                duration
            )
            .SetEase(easing);

        container.pickingMode = interactive ? PickingMode.Position : PickingMode.Ignore;
    }


    /// <summary>
    ///     Gets the total children of a parent container by element type.
    /// </summary>
    /// <param name="container">Parent UIElement</param>
    /// <returns>A list of colliding children</returns>
    public static List<T> GetAllElementDescendantsByType<T>(this VisualElement container)
    {
        // OfType filters the flattened list. Elements of the wrong type are skipped, but their
        // descendants are still searched.
        return GetAllDescendants(container).OfType<T>().ToList();
    }

    /// <summary>
    ///     Gets the total children of a parent container.
    /// </summary>
    /// <param name="container">Parent UIElement</param>
    /// <returns>A list of children(/parents) (i.e. includes orphans)</returns>
    public static List<VisualElement> GetAllDescendants(this VisualElement container)
    {
        List<VisualElement> children = new List<VisualElement>();

        // This is depth-first pre-order, with each child listed before its own subtree. The
        // container itself is never included.
        foreach (VisualElement child in container.Children())
        {
            children.Add(child);

            children.AddRange(GetAllDescendants(child));
        }

        return children;
    }
}
