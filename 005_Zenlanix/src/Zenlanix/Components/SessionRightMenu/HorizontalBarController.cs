/*
 * Fades a horizontal divider image in the session right menu in or out and tints it from colour
 * settings. Maximizing the menu fades it out. Minimizing fades it out if any of its configured
 * button types is active in the repository, and fades it in otherwise. Colour-setting updates
 * recolour it. Awake applies the minimized rule once, so it depends on injection having supplied
 * the repository first.
 */
using System.Collections.Generic;
using Zenlanix.Global.Settings;
using Zenlanix.Tools.Repositories;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class HorizontalBarController : MonoBehaviour
    {
        [SerializeField]
        private List<MenuButtonType> _buttonTypes;

        [SerializeField]
        private Image _image;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        private SessionRightMenuRepository _repository;
        private IRightMenuButtonControllerDataSource _dataSource;
        private ISessionRightMenuColorDataSource _colorDataSource;
        private UIColorSettings _colorSettings;

        [Inject]
        private void Inject(SessionRightMenuRepository repository,
            IRightMenuButtonControllerDataSource dataSource,
            ISessionRightMenuColorDataSource colorDataSource)
        {
            _repository = repository;
            _dataSource = dataSource;
            _colorDataSource = colorDataSource;

            // AddTo(this) ends these subscriptions when this component is destroyed.
            _dataSource.OnRightMenuMinizedObservable.Subscribe(OnRightMenuMinimized).AddTo(this);
            _dataSource.OnRightMenuMaximizedObservable.Subscribe(OnRightMenuMaximized).AddTo(this);
            _colorDataSource.OnColorSettingsChangeObservable.Subscribe(OnColorSettingsChange).AddTo(this);
        }

        private void Awake()
        {
            OnRightMenuMinimized();
        }

        private void OnColorSettingsChange(UIColorSettings colorSettings)
        {
            if(colorSettings == null) return;

            _colorSettings = colorSettings;

            UpdateViewToState();
        }

        /// <summary>
        /// Runs only after a non-null settings update, because OnColorSettingsChange returns early
        /// on null before storing it.
        /// </summary>
        private void UpdateViewToState()
        {
            _image.color = _colorSettings.HorizontalLineColor;
        }

        private void OnRightMenuMinimized()
        {
            if (_repository.AnyActive(_buttonTypes))
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        private void OnRightMenuMaximized()
        {
            Hide();
        }

        private void Show()
        {
            _canvasGroup.FadeInAndEnable(0.5f);
        }

        /// <summary>
        /// Returns early when IsShowing is false, so a repeated hide does not start another
        /// fade-out. Show has no such check.
        /// </summary>
        private void Hide()
        {
            if (!_canvasGroup.IsShowing())
            {
                return;
            }
            _canvasGroup.FadeOutAndDisable(0.5f);
        }
    }
}
