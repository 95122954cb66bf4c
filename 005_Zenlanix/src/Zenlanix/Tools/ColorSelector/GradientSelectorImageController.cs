/*
 * Handles the horizontal gradient strip. It reuses the color image logic but swaps in gradient
 * interfaces and reads its own image's texture instead of a render texture. The selection circle
 * moves only along x. Picks and hex-entered colors go to SetGradientColor. Awake subscribes to the
 * gradient data source, so injection must have run by then.
 */
using Zenlanix.Extensions;
using Zenlanix.Tools.CanvasManagement;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Tools.ColorSelector
{
    public class GradientSelectorImageController : ColorSelectorImageController
    {
        IGradientSelectorImageActionHandler _gradientActionHandler;
        IGradientSelectorImageDataSource _gradientDataSource;
        
        /// <summary>
        /// This empty override keeps the base render-texture and color subscriptions from being set
        /// up here.
        /// </summary>
        protected override void Inject(IColorSelectorImageDataSource dataSource, CanvasCoordinator canvasCoordinator,
            IColorSelectorImageActionHandler actionHandler)
        {
        }

        [Inject]
        void Inject(IGradientSelectorImageDataSource dataSource, CanvasCoordinator canvasCoordinator,
            IGradientSelectorImageActionHandler actionHandler)
        {
            _gradientDataSource = dataSource;
            _canvasCoordinator = canvasCoordinator;
            _gradientActionHandler = actionHandler;
            _canvasCoordinator.GetCanvas("ColorPickerPrefab").Subscribe(OnCanvasReceived).AddTo(this);
        }

        void Awake()
        {
            this.CheckForSerializeFieldNulls(true);
            _Texture2D = _image.texture as Texture2D;
            _rect = _image.rectTransform.rect;
            // _scale turns local x into pixel x as the larger width over the smaller one. A
            // 512-wide texture in a 256-wide rect gives 2, so local x 100 reads column 200.
            _scale = _Texture2D.width >= _rectTransform.sizeDelta.x
                ? _Texture2D.width / _rectTransform.rect.width
                : _rectTransform.rect.width / _Texture2D.width;
            _initialDisposable = _gradientDataSource.OnInitialColorChangeObservable.Subscribe(SetToColorValue);
            _gradientDataSource.OnHexColorChangeObservable.Subscribe(OnHexColorUpdate).AddTo(this);
        }

        void OnHexColorUpdate(Color color)
        {
            SetToColorValue(color);
            _gradientActionHandler.SetGradientColor(color);
        }
        protected override void SetToColorValue(Color color)
        {
            if (color == Color.clear)
            {
                return;
            }
            _initialDisposable?.Dispose();
            var position = GetColorPosition(color);
            // This ratio runs the other way, smaller over larger. With 512 and 256 it gives 0.5,
            // so pixel column 300 places the circle at local x 150. The circle's y is kept as it
            // was.
            var widthRatio = _Texture2D.width < _rectTransform.sizeDelta.x
                ? _Texture2D.width / _rectTransform.rect.width
                : _rectTransform.rect.width / _Texture2D.width;

            position.x *= widthRatio;
            position.y = _selectionCircle.anchoredPosition.y;
            _selectionCircle.anchoredPosition = position;
        }

        protected override void GetColorFromTexture(Vector2 pos)
        {
            // The row is fixed at minus half the rect height, so only the horizontal position
            // changes the sampled color.
            var pixelColor = _Texture2D.GetPixel((int)(pos.x * _scale), (int)(-(_rect.height * 0.5f)));
            _gradientActionHandler.SetGradientColor(pixelColor);
        }

        protected override void SetSelectionCircle(Vector2 pos)
        {
            // The circle is pinned to the strip's vertical middle, whatever the pointer's y.
            _selectionCircle.anchoredPosition = new Vector2(pos.x, -_rect.height * 0.5f);
        }
    }
}
