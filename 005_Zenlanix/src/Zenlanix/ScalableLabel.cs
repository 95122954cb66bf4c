/*
 * Provides a UI Toolkit label that shortens or pads its text and recomputes its font size and
 * width from a per-character size and a scale. The CharacterSize, FontScale, MaxCharacters and
 * TextValue setters each store their value and call ResizeFont. The label also resizes when it is
 * attached to a panel and whenever its parent's geometry changes. UXML markup builds it through
 * the nested factory, whose traits pass four attributes into those setters.
 */
using System;
using UniRx;
using UnityEngine.UIElements;
using UnityEngine.Scripting;

namespace Zenlanix
{
    [Preserve]
    public class ScalableLabel : Label, IDisposable
    {
        private CompositeDisposable _disposables = new CompositeDisposable();
    
        private float _characterSize = 12;
        public float CharacterSize
        {
            get => _characterSize;
            set
            {
                _characterSize = value;
                ResizeFont();
            }
        }

        private float _fontScale = 1;
        public float FontScale
        {
            get => _fontScale;
            set
            {
                _fontScale = value;
                ResizeFont();
            }
        }

        private int _maxCharacters = 20;
        public int MaxCharacters
        {
            get => _maxCharacters;
            set
            {
                _maxCharacters = value;
                ResizeFont();
            }
        }

        private string _textValue = "Label";
        public string TextValue
        {
            get => _textValue;
            set
            {
                _textValue = value;

                // Example with the limit at 20: a 25-character string keeps its first 17
                // characters plus "...", giving exactly 20.
                if (_textValue.Length > _maxCharacters)
                {
                    _textValue = _textValue.Substring(0, _maxCharacters - 3) + "...";
                }

                else if (_textValue.Length < 4)
                {
                    // Example: "Hi" becomes " Hi ", so a short label still reserves four character
                    // widths.
                    _textValue = " " + _textValue + " ";
                }

                // The displayed text is only assigned here, so the other setters change the size
                // but never the text shown.
                text = _textValue;
                ResizeFont();
            }
        }

        public ScalableLabel()
        {
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
        }

        private void OnAttachToPanelEvent(AttachToPanelEvent e)
        {
            // The callback is registered on the parent, so the label resizes when its container
            // changes size.
            parent?.RegisterCallback<GeometryChangedEvent>(OnGeometryChangedEvent);
            ResizeFont();
        }

        private void OnGeometryChangedEvent(GeometryChangedEvent e)
        {
            ResizeFont();
        }

        /// <summary>
        /// Called by every setter and both event handlers, so it must tolerate running before the
        /// label is attached.
        /// </summary>
        private void ResizeFont()
        {
            var scaleRatio = localBound.size.magnitude;
            // Font size comes from CharacterSize × FontScale: 12 × 1 = 12.
            float newSize = CharacterSize * FontScale;
            style.fontSize = new StyleLength(newSize);
            // Width uses the stored, already adjusted text, for example 20 characters × 12 × 1 =
            // 240.
            style.width = _textValue.Length * _characterSize * FontScale;
            MarkDirtyRepaint();
        }

        [Preserve]
        public new class UxmlFactory : UxmlFactory<ScalableLabel, UxmlTraits>
        {
        }

        [Preserve]
        public new class UxmlTraits : VisualElement.UxmlTraits
        {
            /// <summary>
            /// The attribute defaults match the field initializers, so omitted attributes leave the
            /// same values as plain construction.
            /// </summary>
            readonly UxmlStringAttributeDescription textValue = new UxmlStringAttributeDescription { name = "text-value", defaultValue = "Label" };
            readonly UxmlFloatAttributeDescription fontScale = new UxmlFloatAttributeDescription { name = "font-scale", defaultValue = 1 };
            readonly UxmlIntAttributeDescription maxCharacters = new UxmlIntAttributeDescription { name = "max-characters", defaultValue = 20 };
            readonly UxmlFloatAttributeDescription characterSize = new UxmlFloatAttributeDescription { name = "character-size", defaultValue = 12 };

            public override System.Collections.Generic.IEnumerable<UxmlChildElementDescription> uxmlChildElementsDescription
            {
                // Declares that the element takes no child elements in UXML.
                get { yield break; }
            }

            public override void Init(VisualElement visualElement, IUxmlAttributes attributes, CreationContext creationContext)
            {
                base.Init(visualElement, attributes, creationContext);

                if (visualElement is ScalableLabel scalableLabel)
                {
                    // MaxCharacters is set before TextValue, so the text is shortened against the
                    // configured limit. Changing MaxCharacters later only resizes and never
                    // shortens the text again.
                    scalableLabel.FontScale = fontScale.GetValueFromBag(attributes, creationContext);
                    scalableLabel.MaxCharacters = maxCharacters.GetValueFromBag(attributes, creationContext);
                    scalableLabel.TextValue = textValue.GetValueFromBag(attributes, creationContext);
                    scalableLabel.CharacterSize = characterSize.GetValueFromBag(attributes, creationContext);

                    scalableLabel.ResizeFont();
                }
            }
        }

        /// <summary>
        /// Unregisters from the current parent, which is only the one registered on attach if the
        /// label has not been moved.
        /// </summary>
        public void Dispose()
        {
            parent?.UnregisterCallback<GeometryChangedEvent>(OnGeometryChangedEvent);
            UnregisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
            _disposables.Dispose();
        }
    }
}
