// A UI Toolkit panel that keeps its aspect ratio to its parent and shows a text (the left menu, context menu and average panel controllers).
using System;
using UniRx;
using UnityEngine.UIElements;
using UnityEngine.Scripting;

namespace Zenlanix
{
    /// <summary>
    /// Panel sized from its parent like AspectRatioButton; Text is shown by the first label inside
    /// it, which is added when the panel holds none.
    /// </summary>
    [Preserve]
    public class AspectRatioPanel : VisualElement, IDisposable
    {
        [Preserve]
        public new class UxmlFactory : UxmlFactory<AspectRatioPanel, UxmlTraits>
        {
        }

        [Preserve] public new class UxmlTraits : VisualElement.UxmlTraits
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

            public override void Init(VisualElement visualElement, IUxmlAttributes attributes,
                CreationContext creationContext)
            {
                base.Init(visualElement, attributes, creationContext);

                if (visualElement is AspectRatioPanel ar)
                {
                    ar.MaintainAspectRatio = maintainAspectRatio.GetValueFromBag(attributes, creationContext);
                    ar.RatioFlexType = ratioFlex.GetValueFromBag(attributes, creationContext);
                    ar.AspectRatio = aspectRatio.GetValueFromBag(attributes, creationContext);
                    ar.Scale = scale.GetValueFromBag(attributes, creationContext);
                }
            }
        }

        public bool MaintainAspectRatio { get; set; } = true;
        public RatioFlexEnum.RatioFlex RatioFlexType { get; set; }

        private float _aspectRatio = 1f;

        public float AspectRatio
        {
            get => _aspectRatio;
            set => _aspectRatio = UnityEngine.Mathf.Max(value, 0.01f);
        }

        public float Scale { get; set; } = 1f;

        public string Text
        {
            get => GetLabel().text;
            set => GetLabel().text = value;
        }

        private Label _label;
        private bool _isDirty;
        private IDisposable _redrawSubscription;

        public AspectRatioPanel()
        {
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
        }

        private Label GetLabel()
        {
            if (_label == null)
            {
                _label = this.Q<Label>();
                if (_label == null)
                {
                    _label = new Label();
                    Add(_label);
                }
            }

            return _label;
        }

        private void OnAttachToPanelEvent(AttachToPanelEvent e)
        {
            parent?.RegisterCallback<GeometryChangedEvent>(OnGeometryChangedEvent);

            _redrawSubscription?.Dispose();
            _redrawSubscription = Observable.EveryUpdate()
                .Subscribe(_ =>
                {
                    if (_isDirty)
                    {
                        Redraw();
                    }
                });
        }

        private void OnGeometryChangedEvent(GeometryChangedEvent e)
        {
            _isDirty = true;
        }

        private void Redraw()
        {
            // Without a parent or before layout there is no size to fit; the redraw is retried on
            // the next frame.
            if (parent == null || !this.IsInitialized())
            {
                return;
            }

            this.RedrawAspectRatio(parent.localBound.size, AspectRatio, Scale, MaintainAspectRatio, RatioFlexType);
            _isDirty = false;
        }

        public void ForceRedraw()
        {
            _isDirty = true;
        }

        public void Dispose()
        {
            _redrawSubscription?.Dispose();
            parent?.UnregisterCallback<GeometryChangedEvent>(OnGeometryChangedEvent);
            UnregisterCallback<AttachToPanelEvent>(OnAttachToPanelEvent);
        }
    }
}
