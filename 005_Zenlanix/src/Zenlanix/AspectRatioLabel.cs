/*
 * Label that sizes itself to an aspect ratio inside its parent and scales its corner radius, and
 * optionally its font, to match. It works the same way as AspectRatioButton. Parent size changes
 * set a dirty flag, a per-frame UniRx subscription created on attach calls Redraw while the flag
 * is set, and Redraw turns the vector from RedrawAspectRatio, multiplied by Scale, into a border
 * radius and a font size. On attach it also fills its parent at 100% width and height, wraps its
 * text and hides overflow. Unlike the button, it writes Label to text at once, chooses its font
 * rule through FontResizeType, and passes WholeNumbers to RedrawAspectRatio.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UIElements;
using Tools.Screens;

namespace Zenlanix
{
    [Preserve]
    public class AspectRatioLabel : Label, IDisposable
    {
        /// <summary>
        /// Lets UXML create this element by tag; `new` hides the factory inherited from Label so
        /// that this type and its traits are used.
        /// </summary>
        [Preserve]
        public new class UxmlFactory : UxmlFactory<AspectRatioLabel, UxmlTraits>
        {
        }

        [Preserve]
        public class UxmlTraits : VisualElement.UxmlTraits
        {
            private readonly UxmlBoolAttributeDescription maintainAspectRatio = new UxmlBoolAttributeDescription
            {
                name = "maintain-aspect-ratio",
                defaultValue = true
            };

            private readonly UxmlEnumAttributeDescription<RatioFlexEnum.RatioFlex> ratioFlex = new UxmlEnumAttributeDescription<RatioFlexEnum.RatioFlex>
            {
                name = "ratio-flex-type",
                defaultValue = RatioFlexEnum.RatioFlex.Auto
            };

            /// <summary>
            /// The UXML name "whole-numbers" sets WholeNumbers, which Redraw forwards to
            /// RedrawAspectRatio.
            /// </summary>
            private readonly UxmlBoolAttributeDescription forceInts = new UxmlBoolAttributeDescription
            {
                name = "whole-numbers",
                defaultValue = false
            };

            private readonly UxmlFloatAttributeDescription aspectRatio = new UxmlFloatAttributeDescription
            {
                name = "aspect-ratio",
                defaultValue = 1f
            };

            private readonly UxmlFloatAttributeDescription scale = new UxmlFloatAttributeDescription
            {
                name = "scale",
                defaultValue = 1f
            };

            /// <summary>
            /// When the attribute is missing, the label's text defaults to "Button".
            /// </summary>
            private readonly UxmlStringAttributeDescription label = new UxmlStringAttributeDescription
            {
                name = "label",
                defaultValue = "Button"
            };

            /// <summary>
            /// The default, None, means Redraw never changes the font size.
            /// </summary>
            private readonly UxmlEnumAttributeDescription<FontResizeTypeEnum.FontResizeType> fontResizeType = new UxmlEnumAttributeDescription<FontResizeTypeEnum.FontResizeType>
            {
                name = "font-resize-type",
                defaultValue = FontResizeTypeEnum.FontResizeType.None
            };

            private readonly UxmlFloatAttributeDescription fontScale = new UxmlFloatAttributeDescription
            {
                name = "font-scale",
                defaultValue = 1f
            };

            private readonly UxmlIntAttributeDescription maxCharacters = new UxmlIntAttributeDescription
            {
                name = "max-characters",
                defaultValue = 20
            };

            private readonly UxmlFloatAttributeDescription cornerRadius = new UxmlFloatAttributeDescription
            {
                name = "corner-radius",
                defaultValue = 0f
            };

            public override IEnumerable<UxmlChildElementDescription> uxmlChildElementsDescription
            {
                // Yields nothing, so UXML may not place child elements under this tag.
                get { yield break; }
            }

            public override void Init(VisualElement visualElement, IUxmlAttributes attributes, CreationContext creationContext)
            {
                base.Init(visualElement, attributes, creationContext);

                if (visualElement is AspectRatioLabel ar)
                {
                    ar.MaintainAspectRatio = maintainAspectRatio.GetValueFromBag(attributes, creationContext);
                    ar.RatioFlexType = ratioFlex.GetValueFromBag(attributes, creationContext);
                    ar.FontResizeType = fontResizeType.GetValueFromBag(attributes, creationContext);
                    // An aspect ratio of 0 from UXML becomes 1, and the AspectRatio setter then
                    // raises anything below 0.01 to 0.01.
                    ar.AspectRatio = aspectRatio.GetValueFromBag(attributes, creationContext) == 0 ? 1f : aspectRatio.GetValueFromBag(attributes, creationContext);
                    ar.Scale = scale.GetValueFromBag(attributes, creationContext);
                    ar.Label = label.GetValueFromBag(attributes, creationContext);
                    ar.FontScale = fontScale.GetValueFromBag(attributes, creationContext);
                    ar.MaxCharacters = maxCharacters.GetValueFromBag(attributes, creationContext);
                    ar.CornerRadius = cornerRadius.GetValueFromBag(attributes, creationContext);
                    ar.WholeNumbers = forceInts.GetValueFromBag(attributes, creationContext);
                }
            }
        }

        public FontResizeTypeEnum.FontResizeType FontResizeType { get; set; }

        public RatioFlexEnum.RatioFlex RatioFlexType { get; set; }

        private bool _maintainAspectRatio = true;

        public bool MaintainAspectRatio
        {
            get => _maintainAspectRatio;
            // Setting true removes any inline width, height, min and max size styles; setting
            // false leaves them as they are.
            set
            {
                _maintainAspectRatio = value;
                if (value == false)
                {
                    return;
                }

                style.width = StyleKeyword.Null;
                style.height = StyleKeyword.Null;
                style.minWidth = StyleKeyword.Null;
                style.minHeight = StyleKeyword.Null;
                style.maxWidth = StyleKeyword.Null;
                style.maxHeight = StyleKeyword.Null;
            }
        }

        private bool _wholeNumbers;

        public bool WholeNumbers
        {
            get => _wholeNumbers;
            set => _wholeNumbers = value;
        }

        private float _aspectRatio = 1f;

        public float AspectRatio
        {
            get => _aspectRatio;
            // Keeps the ratio positive; for example, -2 or 0 is stored as 0.01.
            set => _aspectRatio = Mathf.Max(value, 0.01f);
        }

        public float Scale { get; set; } = 1f;
        public float FontScale { get; set; } = 1f;
        private float _cornerRadius;

        public float CornerRadius
        {
            get => _cornerRadius;
            // Negative radii are stored as 0.
            set => _cornerRadius = Mathf.Max(value, 0);
        }

        private string _label = "";

        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                // Writes text at once, so a new label shows without a redraw and is never
                // truncated or padded, unlike on the button.
                text = value;
            }
        }

        private int _maxCharacters = 20;
        private bool _isDirty;
        private IDisposable _updateSubscription;

        public int MaxCharacters
        {
            get => _maxCharacters;
            set
            {
                _maxCharacters = value;
                // Sets the dirty flag because the Screen font rule in Redraw multiplies by this
                // value.
                _isDirty = true;
            }
        }

        /// <summary>
        /// Only panel events are hooked here; the parent's geometry callback is added on each
        /// attach.
        /// </summary>
        public AspectRatioLabel()
        {
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEvent);
        }

        private void OnDetachFromPanelEvent(DetachFromPanelEvent e)
        {
            // Stops the per-frame polling while the element is off a panel; a later attach creates
            // a new subscription.
            _updateSubscription?.Dispose();
            _updateSubscription = null;
        }

        private void OnAttachToPanelEvent(AttachToPanelEvent e)
        {
            // Listens on the parent rather than on this element, because Redraw derives its size
            // from parent.localBound.
            parent?.RegisterCallback<GeometryChangedEvent>(OnGeometryChangedEvent);

            // Each attach resets the inline width and height to 100% of the parent and replaces
            // any earlier inline values.
            style.width = Length.Percent(100);
            style.height = Length.Percent(100);

            // Wraps long text onto several lines and clips anything drawn outside the element.
            style.whiteSpace = WhiteSpace.Normal;
            style.overflow = Overflow.Hidden;
            
            MonitorIsDirty();
        }

        private void MonitorIsDirty()
        {
            // Runs every frame, so several geometry events in one frame produce a single redraw;
            // the subscription is kept and replaced on each attach.
            _updateSubscription?.Dispose();
            _updateSubscription = Observable.EveryUpdate()
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    if (!_isDirty)
                    {
                        return;
                    }

                    Redraw();
                });
        }

        private void OnGeometryChangedEvent(GeometryChangedEvent e)
        {
            _isDirty = true;
        }

        private void Redraw()
        {
            // Returning early leaves _isDirty set, so the redraw is tried again each frame until
            // both checks pass.
            if (parent == null || !this.IsInitialized())
            {
                return;
            }

            //gets the size we need to scale the whole label to match the given aspect ratio
            var scale = this.RedrawAspectRatio(parent.localBound.size, AspectRatio, Scale, MaintainAspectRatio, RatioFlexType, WholeNumbers);

            // Scale is applied to the returned vector here, and is also passed to
            // RedrawAspectRatio.
            scale *= Scale;

            // The radius grows with the length of the scale vector: CornerRadius 4 with a
            // magnitude of 100 gives 4 × 100 × 0.01 = 4.
            SetBorderRadius(CornerRadius * scale.magnitude * 0.01f);

            // Any value other than Scale or Screen, including the default None, leaves the inline
            // font size unchanged.
            switch (FontResizeType)
            {
                case FontResizeTypeEnum.FontResizeType.Scale:
                    // Unlike the button, no label text is passed to ResizeFont.
                    this.ResizeFont(scale, FontScale);
                    break;
                case FontResizeTypeEnum.FontResizeType.Screen:
                    // Ignores the element's own scale vector: MaxCharacters 20, FontScale 1 and a
                    // ScreenScale of 1.5 give 20 × 1 × 1.5 = 30.
                    var result = MaxCharacters * FontScale * ScreenCoordinator.ScreenScale;
                    style.fontSize = new StyleLength(result);
                    break;
            }

            // Cleared only after a complete redraw, so a pending redraw is never lost.
            _isDirty = false;
        }

        private void SetBorderRadius(float scale)
        {
            style.borderBottomLeftRadius = scale;
            style.borderTopLeftRadius = scale;
            style.borderTopRightRadius = scale;
            style.borderBottomRightRadius = scale;
        }
        
        /// <summary>
        /// Only sets the flag; the redraw runs on a later frame, and only while the element is
        /// attached and the subscription exists.
        /// </summary>
        public void ForceRedraw()
        {
            _isDirty = true;
        }

        public void Dispose()
        {
            // Removes the callback from the current parent, so call this while the element still
            // has the parent it was attached under.
            parent?.UnregisterCallback<GeometryChangedEvent>(OnGeometryChangedEvent);
            UnregisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
            UnregisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEvent);
            _updateSubscription?.Dispose();
            _updateSubscription = null;
        }
    }
}
