/*
 * Renders a UI region through an off-screen camera into a render texture and publishes that
 * texture for other code to use. Awake sizes the texture from the RectTransform, disables the
 * camera and triggers a first render. After Setup, each colour from the data source becomes the
 * gradient's second colour, forces a layout rebuild and triggers another render. The camera is
 * enabled only while a render is pending, so it draws on demand rather than every frame.
 */
using System;
using Zenlanix.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Tools.ColorSelector
{
    public class CameraColorTextureController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _transform;
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private ColorGradient _gradient;
        [SerializeField]
        private Image _image;

        private IColorSelectorControllerDataSource _dataSource;
        /// <summary>
        /// Seeded with null, so a subscriber gets null at once and the texture only after the first
        /// render completes; later renders publish the same texture instance again.
        /// </summary>
        private BehaviorSubject<RenderTexture> _onRenderTextureSubject = new BehaviorSubject<RenderTexture>(null);
        private RenderTexture _renderTexture;

        /// <summary>
        /// Defaults of 1 stand until Awake reads the real size, keeping the dimensions positive.
        /// </summary>
        private int _width = 1;
        private int _height = 1;
        
        public Camera Camera { get; private set; }
        public IObservable<RenderTexture> OnRenderTextureObservable => _onRenderTextureSubject.AsObservable();
        
        private void Awake()
        {
            this.CheckForSerializeFieldNulls(true);
            var sizeDelta = _transform.sizeDelta;
            // Pixel size is the floored rect size, so 200.7 by 100.2 gives a 200 by 100 texture.
            _width = Mathf.FloorToInt(sizeDelta.x);
            _height = Mathf.FloorToInt(sizeDelta.y);
            // Disabled here so the camera renders only through RenderCamera; its public property
            // is set after this.
            _camera.enabled = false;
            Camera = _camera;
            CreateRenderTexture();
        }

        public void Setup(IColorSelectorControllerDataSource dataSource)
        {
            _dataSource = dataSource;
            // The subscription is tied to this component's lifetime, so it ends when the component
            // is destroyed.
            _dataSource.OnGradientColorChangeObservable.Subscribe(OnGradientColor)
                .AddTo(this);
        }

        private void OnGradientColor(Color color)
        {
            _gradient.Color2 = color;
            // The image and layout are refreshed before rendering so the render shows the new
            // gradient colour.
            _image.SetAllDirty();
            LayoutRebuilder.ForceRebuildLayoutImmediate(_transform);
            RenderCamera();
        }

        private void CreateRenderTexture()
        {
            // The texture keeps the size read in Awake; later resizes of the rect are not
            // followed.
            _renderTexture = new RenderTexture(_width, _height, 32, RenderTextureFormat.Default);
            _renderTexture.Create();
            _camera.forceIntoRenderTexture = true;
            _camera.targetTexture = _renderTexture;
            RenderCamera();
        }

        private void RenderCamera()
        {
            _camera.enabled = true;
            // TimerFrame emits once after five frames and then completes, so Render runs once and
            // the completion handler publishes the texture and switches the camera off again.
            Observable.TimerFrame(5).Subscribe(x =>
            {
                _camera.Render();
            }, () =>
            {
                _onRenderTextureSubject.OnNext(_renderTexture);
                _camera.enabled = false;
            });
        }
    }
}
