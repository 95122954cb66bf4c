/*
 * Button that sizes itself to a set aspect ratio inside its parent and scales its corner radius,
 * caption and font to match. When it is attached to a panel, size changes on its parent only set a
 * dirty flag. A UniRx subscription checks that flag every frame and calls Redraw while it is set.
 * Redraw gets a scale vector from the RedrawAspectRatio extension and multiplies it by Scale. From
 * that vector it sets the border radius, the shortened or padded caption and the font size.
 * UxmlTraits.Init copies UXML attributes into the properties, detaching stops the per-frame
 * subscription, and Dispose also removes the event callbacks.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Scripting;

namespace Zenlanix
{
    [Preserve]
    public class AspectRatioButton : Button, IDisposable
    {
        /// <summary>
        /// Lets UXML create this element by tag; `new` hides the factory inherited from Button so
        /// that this type and its traits are used.
        /// </summary>
        [Preserve]
        public new class UxmlFactory : UxmlFactory<AspectRatioButton, UxmlTraits>
        {
        }

        /// <summary>
        /// Declares the UXML attributes that Init reads; each default here is the value the element
        /// gets when the attribute is missing.
        /// </summary>
        [Preserve] public class UxmlTraits : VisualElement.UxmlTraits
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

            private readonly UxmlStringAttributeDescription label = new UxmlStringAttributeDescription
            {
                name = "label",
                defaultValue = "Button"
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

            public override void Init(VisualElement visualElement, IUxmlAttributes attributes,
                CreationContext creationContext)
            {
                base.Init(visualElement, attributes, creationContext);

                if (visualElement is AspectRatioButton ar)
                {
                    ar.MaintainAspectRatio = maintainAspectRatio.GetValueFromBag(attributes, creationContext);
                    ar.RatioFlexType = ratioFlex.GetValueFromBag(attributes, creationContext);
                    // An aspect ratio of 0 from UXML becomes 1, and the AspectRatio setter then
                    // raises anything below 0.01 to 0.01.
                    ar.AspectRatio = aspectRatio.GetValueFromBag(attributes, creationContext) == 0 ? 1f : aspectRatio.GetValueFromBag(attributes, creationContext);
                    ar.Scale = scale.GetValueFromBag(attributes, creationContext);
                    // Only stored here; the caption shown changes on the next Redraw.
                    ar.Label = label.GetValueFromBag(attributes, creationContext);
                    ar.FontScale = fontScale.GetValueFromBag(attributes, creationContext);
                    ar.MaxCharacters = maxCharacters.GetValueFromBag(attributes, creationContext);
                    ar.CornerRadius = cornerRadius.GetValueFromBag(attributes, creationContext);
                }
            }
        }

        public bool ScaleFont { get; set; }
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

        private int _maxCharacters = 20;

        public int MaxCharacters
        {
            get => _maxCharacters;
            set
            {
                _maxCharacters = value;
                // Sets the dirty flag because both the caption cut-off and the font size in Redraw
                // depend on this value.
                _isDirty = true;
            }
        }

        private string _label = "";

        public string Label
        {
            get => _label;
            // Does not set the dirty flag, so a new label appears only after a parent size change,
            // a MaxCharacters change or ForceRedraw.
            set
            {
                _label = value;
            }
        }

        private Label _labelElement;

        private bool _isDirty;

        private IDisposable _updateSubscription;

        /// <summary>
        /// Only panel events are hooked here; the parent's geometry callback is added on each
        /// attach.
        /// </summary>
        public AspectRatioButton()
        {
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEvent);
        }

        private void OnAttachToPanelEvent(AttachToPanelEvent e)
        {
            // Listens on the parent rather than on this element, because Redraw derives its size
            // from parent.localBound.
            parent?.RegisterCallback<GeometryChangedEvent>(OnGeometryChangedEvent);
            
            MonitorIsDirty();
        }

        private void OnDetachFromPanelEvent(DetachFromPanelEvent e)
        {
            // Stops the per-frame polling while the element is off a panel; a later attach creates
            // a new subscription.
            _updateSubscription?.Dispose();
            _updateSubscription = null;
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

            //gets the size we need to scale the whole button to match the given aspect ratio
            var scale = this.RedrawAspectRatio(parent.localBound.size, AspectRatio, Scale, MaintainAspectRatio, RatioFlexType, false);

            // Scale is applied to the returned vector here, and is also passed to
            // RedrawAspectRatio.
            scale *= Scale;

            // The radius grows with the length of the scale vector: CornerRadius 10 with a
            // magnitude of 50 gives 10 × 50 × 0.01 = 5.
            SetBorderRadius(CornerRadius * scale.magnitude * 0.01f);

            // For example, a 25-character label with MaxCharacters 20 keeps its first 17
            // characters plus "...", 20 characters in all.
            if (_label.Length > _maxCharacters)
            {
                text = _label[..(_maxCharacters - 3)] + "...";
            }
            else if (_label.Length < 4)
            {
                // Labels shorter than four characters get a space on each side, so "OK" becomes "
                // OK ".
                text = " " + _label + " ";
            }
            else
            {
                text = _label;
            }

            //scale the font
            if (ScaleFont)
            {
                // Receives the full Label, not the shortened or padded text.
                this.ResizeFont(scale, FontScale, Label);
            }
            else // scale the font by max characters
            {
                // For example, MaxCharacters 20, FontScale 1 and a magnitude of 50 give 20 × 1 ×
                // 50 × 0.01 = 10.
                var result = MaxCharacters * FontScale * scale.magnitude * 0.01f;
                style.fontSize = new StyleLength(result);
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
