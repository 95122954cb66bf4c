/*
 * Drives the main color picture. It shows the render texture from the data source and copies it
 * into a readable Texture2D. Pointer presses and drags become a sampled pixel color sent to the
 * action handler, and the selection circle moves to match. For initial and hex-entered colors it
 * moves the circle to the closest matching pixel. The canvas arrives from CanvasCoordinator under
 * "ColorPickerPrefab"; until it does, texture updates skip the resync.
 */
using System;
using Zenlanix.Extensions;
using Zenlanix.Tools.CanvasManagement;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Tools.ColorSelector
{
    public class ColorSelectorImageController : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerDownHandler
    {
        [SerializeField] protected RawImage _image;

        [SerializeField] protected RectTransform _selectionCircle;

        [SerializeField] protected RectTransform _rectTransform;

        protected IColorSelectorImageDataSource _dataSource;
        protected CanvasCoordinator _canvasCoordinator;
        protected IColorSelectorImageActionHandler _actionHandler;
        protected RenderTexture _renderTexture;
        protected Texture2D _Texture2D;
        protected Canvas _canvas;
        protected Rect _rect;
        protected IDisposable _initialDisposable;
        protected float _scale = 1;
        protected Vector2 _vectorScale = Vector2.one;
        /// <summary>
        /// The starting best distance for the color search. For channels in 0–1, GetDiff is at most
        /// 4, so the first pixel always beats it.
        /// </summary>
        private const float Diff = 1000;

        [Inject]
        protected virtual void Inject(IColorSelectorImageDataSource dataSource, CanvasCoordinator canvasCoordinator,
            IColorSelectorImageActionHandler actionHandler)
        {
            _dataSource = dataSource;
            _canvasCoordinator = canvasCoordinator;
            _actionHandler = actionHandler;
            _canvasCoordinator.GetCanvas("ColorPickerPrefab").Subscribe(OnCanvasReceived).AddTo(this);
            _dataSource.OnRenderTextureUpdateObservable.Subscribe(OnRenderTextureUpdate).AddTo(this);
            // This subscription is kept apart so SetToColorValue can dispose it after the first
            // real color. Later initial colors are then ignored.
            _initialDisposable = _dataSource.OnInitialColorChangeObservable.Subscribe(SetToColorValue);
        }

        void Awake()
        {
            this.CheckForSerializeFieldNulls(true);
        }


        protected void OnCanvasReceived(Canvas canvas)
        {
            _canvas = canvas;
        }

        protected virtual void SetToColorValue(Color color)
        {
            // Color.clear is the initial-color stream's starting value and means no color yet.
            if (color == Color.clear)
            {
                return;
            }

            _initialDisposable?.Dispose();
            // This needs _Texture2D, which OnRenderTextureUpdate creates.
            var position = GetColorPosition(color);
            position.Scale(GetScaleForSettingColor());
            _selectionCircle.anchoredPosition = position;
        }

        /// <summary>
        /// Checks every pixel for the smallest GetDiff, scanning columns left to right; on a tie
        /// the first match is kept. The returned y is negative and measured down from the top edge.
        /// For example, row 200 of a 256-high texture gives -56.
        /// </summary>
        protected Vector2 GetColorPosition(Color color)
        {
            var textureWidth = _Texture2D.width;
            var textureHeight = _Texture2D.height;
            var resultX = 0;

            var resultY = 0;
            var tempDiff = Diff;
            var result = tempDiff;
            for (var i = 0; i < textureWidth; i++)
            {
                for (var j = 0; j < textureHeight; j++)
                {
                    var texPixel = _Texture2D.GetPixel(i, j);
                    tempDiff = GetDiff(texPixel, color);
                    if (tempDiff < result)
                    {
                        result = tempDiff;
                        resultX = i;

                        resultY = j;
                    }
                }
            }

            return new Vector2(resultX, -(_Texture2D.height - resultY));
        }

        private float GetDiff(Color color, Color baseColor)
        {
            var aDiff = (color.a - baseColor.a);
            var rDiff = color.r - baseColor.r;
            var gDiff = color.g - baseColor.g;
            var bDiff = color.b - baseColor.b;

            // This is a squared RGBA distance; the square root is not taken because only
            // comparisons use it.
            return (aDiff * aDiff) + (rDiff * rDiff) + (gDiff * gDiff) + (bDiff * bDiff);
        }

        /// <summary>
        /// Null textures are ignored. A new Texture2D is allocated on each update and the previous
        /// one is destroyed.
        /// </summary>
        protected void OnRenderTextureUpdate(RenderTexture renderTexture)
        {
            if (renderTexture == null)
            {
                return;
            }

            _renderTexture = renderTexture;
            _image.texture = _renderTexture;
            _rect = _image.rectTransform.rect;
            _vectorScale = GetScaleForDragging();
            // ReadPixels copies from RenderTexture.active, so the render texture must be made
            // active first.
            RenderTexture.active = _renderTexture;
            if (_Texture2D != null)
            {
                // Destroying the previous copy keeps only one readable texture per controller.
                Destroy(_Texture2D);
            }

            _Texture2D = new Texture2D(_renderTexture.width, _renderTexture.height, TextureFormat.RGB24, false);
            _Texture2D.ReadPixels(new Rect(0, 0, _renderTexture.width, _renderTexture.height), 0, 0);
            _Texture2D.Apply();
            if (_canvas == null)
            {
                return;
            }

            // After hex input, the circle is moved to the hex color. Otherwise the color under the
            // circle is sampled again and resent, so the selection follows the new texture.
            if (_dataSource.Mode == ColorSelectorMode.TextInput)
            {
                SetToColorValue(_dataSource.FinalColor);
            }
            else
            {
                GetColorFromTexture(_selectionCircle.anchoredPosition);
            }


        }

        private void GetColorFromPoint(Vector2 mousePos)
        {
            var mousePosVector3 = new Vector3(mousePos.x, mousePos.y, 0);
            // The screen point is converted to _rectTransform's local space using the canvas
            // camera. Points that fail to convert, or fall outside the image rect, are ignored.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, mousePosVector3, _canvas.worldCamera,
                    out var pos))
            {
                return;
            }

            if (!_rect.Contains(pos))
            {
                return;
            }

            GetColorFromTexture(pos);
            SetSelectionCircle(pos);
        }

        protected virtual void GetColorFromTexture(Vector2 pos)
        {
            // Local coordinates are scaled to pixels by _vectorScale. With a 0.5 scale, a local x
            // of 100 samples pixel column 50.
            var pixelColor = _Texture2D.GetPixel((int)(pos.x * _vectorScale.x), (int)(pos.y * _vectorScale.y));
            _actionHandler?.SetColor(pixelColor);
        }

        protected virtual void SetSelectionCircle(Vector2 pos)
        {
            _selectionCircle.anchoredPosition = new Vector2(pos.x, pos.y);
        }

        /// <summary>
        /// Each axis is the smaller size divided by the larger, so the factor is at most 1. A
        /// 200-wide rect over a 400-wide texture gives 0.5, and so does the reverse.
        /// </summary>
        protected Vector2 GetScaleForDragging()
        {
            var result = Vector2.one;
            result.x = _rectTransform.rect.width <= _renderTexture.width
                ? _rectTransform.rect.width / _renderTexture.width
                : _renderTexture.width / _rectTransform.rect.width;

            result.y = _rectTransform.rect.height <= _renderTexture.height
                ? _rectTransform.rect.height / _renderTexture.height
                : _renderTexture.height / _rectTransform.rect.height;

            return result;
        }

        /// <summary>
        /// This is the reciprocal of GetScaleForDragging: the larger size over the smaller, at
        /// least 1. The sizes 200 and 400 give 2 in either order, and equal sizes give 1.
        /// </summary>
        protected Vector2 GetScaleForSettingColor()
        {
            var result = Vector2.one;
            result.x = _rectTransform.rect.width > _renderTexture.width
                ? _rectTransform.rect.width / _renderTexture.width
                : _renderTexture.width / _rectTransform.rect.width;

            result.y = _rectTransform.rect.height > _renderTexture.height
                ? _rectTransform.rect.height / _renderTexture.height
                : _renderTexture.height / _rectTransform.rect.height;

            return result;
        }

        /// <summary>
        /// Press and drag share one path, so a single click picks a color as well as a drag does.
        /// </summary>
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            GetColorFromPoint(eventData.position);
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            GetColorFromPoint(eventData.position);
        }
    }
}
