/*
 * Shows the current colour in an image swatch. Both the final-colour stream and the hex-colour
 * stream drive the same handler, so the swatch shows whichever colour arrived most recently from
 * either source.
 */
using Zenlanix.Extensions;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Tools.ColorSelector
{
    public class ColorPreviewController : MonoBehaviour
    {
        [SerializeField]
        private Image _image;

        private IColorPreviewControllerDataSource _dataSource;
        
        [Inject]
        private void Inject(IColorPreviewControllerDataSource dataSource)
        {
            _dataSource = dataSource;
            _dataSource.OnFinalColorChangeObservable.Subscribe(OnFinalColor)
                .AddTo(this);
            // Sharing one handler means a hex entry updates the swatch even before any final
            // colour is published.
            _dataSource.OnHexColorChangeObservable.Subscribe(OnFinalColor)
                .AddTo(this);
        }

        private void Awake()
        {
            this.CheckForSerializeFieldNulls(true);
        }

        private void OnFinalColor(Color color)
        {
            _image.color = color;
        }
    }
}
