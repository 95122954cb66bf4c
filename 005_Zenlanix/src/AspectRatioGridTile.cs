/*
 * Turns a UI Toolkit button into a tile whose corner radius, label text and font size are
 * recomputed from its own laid-out size. The property setters only raise a dirty flag. While the
 * tile is attached to a panel, a per-frame UniRx subscription checks that flag and calls Redraw.
 * Redraw waits until the tile has a parent and reports itself initialized, then sizes everything
 * from the larger of its width and height. The nested UXML factory and traits let the tile be
 * declared in UXML and copy its attributes onto these properties.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UIElements;

[Preserve]
public class AspectRatioGridTile : UnityEngine.UIElements.Button, IDisposable
{
    #region UIBuilderStyles

    private UnityEngine.UIElements.Label _labelElement;

    private bool _maintainAspectRatio = true;
    public float FontScale { get; set; } = 1f;
    public float Scale { get; set; } = 1f;
    public bool ScaleFont { get; set; }
    public RatioFlexEnum.RatioFlex RatioFlexType { get; set; }

    /// <summary>
    /// Setting this to true clears any explicit width, height, min and max sizes back to auto,
    /// including sizes applied earlier by SetToSize. Setting it to false leaves the current styles
    /// untouched.
    /// </summary>
    public bool MaintainAspectRatio
    {
        get => _maintainAspectRatio;
        set
        {
            _maintainAspectRatio = value;

            if (value == false)
            {
                return;
            }

            style.width = StyleKeyword.Auto;
            style.height = StyleKeyword.Auto;
            style.minWidth = StyleKeyword.Auto;
            style.minHeight = StyleKeyword.Auto;
            style.maxWidth = StyleKeyword.Auto;
            style.maxHeight = StyleKeyword.Auto;
        }
    }

    private float _aspectRatio = 1f;

    public float AspectRatio
    {
        get => _aspectRatio;
        // Values below 0.01 are clamped up, so zero or a negative ratio becomes 0.01.
        set => _aspectRatio = Mathf.Max(value, .01f);
    }

    private float _cornerRadius;

    public float CornerRadius
    {
        get => _cornerRadius;
        // Negative values become 0. This setter does not raise the dirty flag, so a new radius
        // appears only on the next redraw caused by something else.
        set => _cornerRadius = Mathf.Max(value, 0f);
    }


    private int _maxCharacters = 20;

    /// <summary>
    /// This value drives both the truncation length and, when ScaleFont is off, the font size. That
    /// is why changing it schedules a redraw.
    /// </summary>
    public int MaxCharacters
    {
        get => _maxCharacters;
        set
        {
            _maxCharacters = value;
            _isDirty = true;
        }
    }

    private string _label = "";

    public string Label
    {
        get => _label;
        set
        {
            _label = value;
            _isDirty = true;
        }
    }

    public void ForceRedraw() => _isDirty = true;

    #endregion

    /// <summary>
    /// Raised by the setters, SetToSize and ForceRedraw, and cleared only inside Redraw once the
    /// tile can actually be measured.
    /// </summary>
    private bool _isDirty;
    /// <summary>
    /// Assigning a new subscription disposes the previous one, so attaching again replaces the
    /// per-frame watcher instead of stacking a second one. Assigning null disposes the current
    /// watcher.
    /// </summary>
    private SerialDisposable _sizeDisposable = new SerialDisposable();

    public AspectRatioGridTile()
    {
        RegisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
        RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEvent);
    }

    private void OnDetachFromPanelEvent(DetachFromPanelEvent e)
    {
        _sizeDisposable.Disposable = null;
    }


    /// <summary>
    /// The watcher runs only while the tile is on a panel. It stops on detach and starts again on
    /// the next attach.
    /// </summary>
    void OnAttachToPanelEvent(AttachToPanelEvent e)
    {
        //Start Monitoring isDirty
        MonitorIsDirty();
    }

    /// <summary>
    /// EveryUpdate fires once per frame, so a burst of property changes within one frame leads to a
    /// single Redraw.
    /// </summary>
    private void MonitorIsDirty() => _sizeDisposable.Disposable = Observable
        .EveryUpdate()
        .ObserveOnMainThread()
        .Subscribe(_ =>
        {
            if (_isDirty == false)
            {
                return;
            }

            Redraw();
        });

    /// <summary>
    /// Sets width and height to the same value, which makes the tile square at that size.
    /// </summary>
    public void SetToSize(float size)
    {
        //Ignore value of -1 because thats for auto generated tiles
        if (size == -1f)
        {
            return;
        }

        style.width = new StyleLength(size);
        style.height = new StyleLength(size);
        _isDirty = true;
    }

    private void Redraw()
    {
        // The flag stays set through the early returns, so a tile without a parent or layout is
        // redrawn on a later frame.

        //If the parent is not assigned then the size will be considered 0, 0 and will break things if we try to calculate the text using that size
        if (parent == null)
        {
            return;
        }

        //Wait until initialized to stop any issues with the size being 0
        if (this.IsInitialized() == false)
        {
            return;
        }

        // The flag is cleared only after both guards pass, so a redraw that could not run yet is
        // retried on later frames.
        _isDirty = false;

        //If one side is larger than the other lets only care about the larger side!
        var consideredWidth = Mathf.Max(this.Size().x, this.Size().y);

        // CornerRadius is treated as a percentage of the larger side. For example, 10 on a
        // 200-pixel side gives a 20-pixel radius.
        SetBorderRadius(CornerRadius * consideredWidth * 0.01f);

        //Set parameters for the font
        //we cannot see the bounding box so lets just set the max width for it manually
        if (_label.Length > _maxCharacters)
        {
            // With MaxCharacters 20, a 25-character label shows its first 17 characters plus
            // "...", which is 20 characters in total. This branch needs MaxCharacters to be at
            // least 3.
            text = _label.Substring(0, _maxCharacters - 3) + "...";
        }
        else if (_label.Length < 4)
        {
            // Labels of 0 to 3 characters are padded with one space on each side, so "OK" becomes
            // " OK ".
            text = $" {_label} ";
        }
        else
        {
            text = _label;
        }


        if (ScaleFont)
        {
            // Passes a square of the larger side, together with the untruncated Label rather than
            // the displayed text.
            this.ResizeFont(Vector2.one * consideredWidth, FontScale, Label);
        }
        else
        {
            // Font size grows with MaxCharacters, not with the label's length. For example, 20
            // characters, FontScale 1 and a 200-pixel side give 40.
            var consideredFontSize = MaxCharacters * FontScale * consideredWidth * 0.01f;
            style.fontSize = new StyleLength(consideredFontSize);
        }
    }

    private void SetBorderRadius(float scale)
    {
        //Scale the corners accordingly
        style.borderBottomLeftRadius = scale;
        style.borderTopLeftRadius = scale;
        style.borderTopRightRadius = scale;
        style.borderBottomRightRadius = scale;
    }

    /// <summary>
    /// Removes both panel callbacks and stops the watcher, so the tile no longer redraws even if it
    /// is attached again.
    /// </summary>
    public void Dispose()
    {
        UnregisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
        UnregisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEvent);
        _sizeDisposable.Disposable = null;
    }

    #region UIBuilder

    [Preserve]
    public new class UxmlFactory : UxmlFactory<AspectRatioGridTile, UxmlTraits>
    {
    }

    [Preserve]
    public new class UxmlTraits : VisualElement.UxmlTraits
    {
        /// <summary>
        /// Returning nothing means the tile accepts no child elements in UXML.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<UxmlChildElementDescription>
            uxmlChildElementsDescription
        {
            get { yield break; }
        }

        readonly UxmlBoolAttributeDescription maintainAspectRatio = new UxmlBoolAttributeDescription {
            name = "maintain-aspect-ratio", defaultValue = true
        };

        readonly UxmlEnumAttributeDescription<RatioFlexEnum.RatioFlex> ratioFlex =
            new UxmlEnumAttributeDescription<RatioFlexEnum.RatioFlex> {
                name = "ratio-flex-type", defaultValue = RatioFlexEnum.RatioFlex.Auto
            };

        readonly UxmlFloatAttributeDescription aspectRatio = new UxmlFloatAttributeDescription {
            name = "aspect-ratio", defaultValue = 1f
        };

        readonly UxmlFloatAttributeDescription scale = new UxmlFloatAttributeDescription {
            name = "scale", defaultValue = 1f
        };

        readonly UxmlStringAttributeDescription label = new UxmlStringAttributeDescription {
            name = "label", defaultValue = "Button"
        };

        readonly UxmlFloatAttributeDescription fontScale = new UxmlFloatAttributeDescription {
            name = "font-scale", defaultValue = 1f
        };

        readonly UxmlIntAttributeDescription maxCharacters = new UxmlIntAttributeDescription {
            name = "max-characters", defaultValue = 20
        };

        readonly UxmlFloatAttributeDescription cornerRadius = new UxmlFloatAttributeDescription {
            name = "corner-radius", defaultValue = 0
        };

        public override void Init(VisualElement visualElement,
                                  IUxmlAttributes attributes,
                                  CreationContext creationContext)
        {
            base.Init(visualElement, attributes, creationContext);
            var ve = (AspectRatioGridTile)visualElement;
            if (ve != null)
            {
                ve.MaintainAspectRatio = maintainAspectRatio.GetValueFromBag(attributes, creationContext);
                ve.RatioFlexType = ratioFlex.GetValueFromBag(attributes, creationContext);
                // An aspect ratio of 0 in UXML is replaced with 1 before the setter clamps it.
                ve.AspectRatio = aspectRatio.GetValueFromBag(attributes, creationContext) == 0
                    ? 1
                    : aspectRatio.GetValueFromBag(attributes,
                        creationContext);

                ve.Scale = scale.GetValueFromBag(attributes, creationContext);
                // A tile declared in UXML shows "Button" by default, while a tile constructed in
                // code starts with an empty label.
                ve.Label = label.GetValueFromBag(attributes, creationContext);
                ve.FontScale = fontScale.GetValueFromBag(attributes, creationContext);
                ve.MaxCharacters = maxCharacters.GetValueFromBag(attributes, creationContext);
                ve.CornerRadius = cornerRadius.GetValueFromBag(attributes, creationContext);
            }
        }
    }

    #endregion
}
