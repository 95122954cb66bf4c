/*
 * Hosts the color picker popup: it feeds an initial color into the shared ColorSelectorCoordinator
 * and reports the result. SetColor caches the color and forwards it, and Start later passes the
 * cached value as the initial color. SetColor must therefore run before Start for the caller's
 * color to be the initial one. Confirm publishes the coordinator's final color through
 * OnColorPickerSelectedEvent and destroys the page. Cancel, close and background clicks cancel the
 * selection and destroy the page. Click subscriptions are gathered in one CompositeDisposable that
 * is disposed on destroy.
 */
using Zenlanix.Extensions;
using Zenlanix.Tools.ColorSelector;
using Zenlanix.UiManagment.Pages;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.EventSystem;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;

namespace Zenlanix.UiManagment.PageComponents
{
    public class ColorPickerPageComponent : InjectableMonoBehaviour, IPageComponent, IClubsAndTagsColorActionHandler
    {
        [SerializeField]
        private Button _confirmButton;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private Button _backgroundButton;

        /// <summary>
        /// Stays at the default Color (0,0,0,0) if SetColor is not called before Start.
        /// </summary>
        private Color _colorCache;

        private IUiManager _uiManager;
        private ColorSelectorCoordinator _colorSelectorCoordinator;
        private CompositeDisposable _disposables = new CompositeDisposable();

        [Inject]
        private void Inject(IUiManager uiManager, ColorSelectorCoordinator colorCoordinator)
        {
            _uiManager = uiManager;
            _colorSelectorCoordinator = colorCoordinator;
        }
        
        public void SetPosition(Vector2 position)
        {
            this.Log($"{nameof(SetPosition)}: {position}".AsBool().Bold().Target(10));
            this.transform.position = position.ToVector3();
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true, "C:\\agent\\_work\\5\\s\\Assets\\Scripts\\Zenlanix\\UiManagment\\PageComponents\\ColorPickerPageComponent.cs");
        }

        void Start()
        {
            _colorSelectorCoordinator.SetInitialColor(_colorCache);
        }
        
        private void OnEnable()
        {
            // Three buttons route to the same cancel handler, so any way of dismissing the popup
            // discards the selection.
            _cancelButton.OnClickAsObservable().Subscribe(i => OnClickCancelButton()).AddTo(_disposables);
            _backgroundButton.OnClickAsObservable().Subscribe(i => OnClickCancelButton()).AddTo(_disposables);
            _closeButton.OnClickAsObservable().Subscribe(i => OnClickCancelButton()).AddTo(_disposables);
            _confirmButton.OnClickAsObservable().Subscribe(i => OnClickConfirmButton()).AddTo(_disposables);
        }
        
        private void Cleanup()
        {
            _disposables.Dispose();
        }

        private void OnDestroy()
        {
            Cleanup();
        }

        private void OnClickCancelButton()
        {
            _colorSelectorCoordinator.CancelSelection();
            _uiManager.DestroyPage<ColorPickerPage>();
        }

        private void OnClickConfirmButton()
        {
            // The null-conditional skips the call when nothing is subscribed to colorAction; the
            // page is destroyed either way.
            EventManager.Instance.GetEvent<OnColorPickerSelectedEvent>().colorAction?.Invoke(GetColor());
            _uiManager.DestroyPage<ColorPickerPage>();
        }

        /// <summary>
        /// Reads the coordinator's final color, not _colorCache, so the result includes edits made
        /// in the picker.
        /// </summary>
        public Color GetColor()
        {
            return _colorSelectorCoordinator.FinalColor;
        }

        public void SetColor(Color color)
        {
            _colorCache = color;
            _colorSelectorCoordinator.SetColor(color);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
