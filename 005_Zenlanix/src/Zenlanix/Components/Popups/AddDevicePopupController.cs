/*
 * Drives a UI Toolkit popup that offers to add a first device, with back, close and start buttons.
 * Its coordinator calls SetActionHandler, which wires the buttons, starts loading the setup popup
 * asynchronously, injects the licensing page, applies localized text and hides the container.
 * ShowPopup and HidePopup only switch the container's display style. Back and close both return
 * the licensing page to its no-license panel and hide this popup. Start hides it and shows the
 * setup popup.
 */
using System;
using Zenlanix.Base;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;

namespace Zenlanix.Components.Popups
{
    public class AddDevicePopupController : PrefabControllerBase
    {
        private IAddDeviceActions _actionHandler;

        [Q("Container")]
        private VisualElement _container;

        [Q("Panel")]
        private VisualElement _panel;

        [Q("PopupTitle")]
        private Label _popupTitle;

        [Q("FirstMonitorTitle")]
        private Label _popupDescription;

        [Q("BackButton")]
        private Button _backButton;

        [Q("CloseButton")]
        private Button _closeButton;

        [Q("StartButton")]
        private Button _startButton;
        
        private Tools.InjectionCoordinator _injectionCoordinator;
        private UiManagment.IUiManager _uiManager;
        private LicensingPageComponent _licensingPageComponent;
        private PrefabLoader _prefabLoader;
        private INoLicenseActions _noLicensePopupCoordinator;
        private IAddDeviceSetupActions _addDeviceSetupCoordinator;

        private void Awake()
        {
            base.Awake();

            // Calls OnLanguageChange whenever the language model raises its change event, and
            // AddTo ends the subscription when this component is destroyed.
            Observable.FromEvent<LanguageDataModel.LanguageChange>(
                    handler => new LanguageDataModel.LanguageChange(OnLanguageChange),
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += h,
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);
        }

        /// <summary>
        /// Callback for the injection coordinator, which supplies the licensing page and the UI
        /// manager instances.
        /// </summary>
        private void Injection(LicensingPageComponent licensingPageComponent, UiManagment.UiManager uiManager)
        {
            _licensingPageComponent = licensingPageComponent;
            _uiManager = uiManager;
        }

        /// <summary>
        /// The licensing page switches to its no-license panel first, and only then is this popup
        /// hidden.
        /// </summary>
        private void OnClickBack()
        {
            HandleOnClickBack();
            HidePopup();
        }

        /// <summary>
        /// Close behaves exactly as Back.
        /// </summary>
        private void OnClickClose()
        {
            OnClickBack();
        }

        /// <summary>
        /// Hands control to the setup popup that LoadPanels stored.
        /// </summary>
        private void OnClickNext()
        {
            HidePopup();
            _addDeviceSetupCoordinator.ShowPopup();
        }

        /// <summary>
        /// Each label is looked up through LanguageProcessor by its English key.
        /// </summary>
        private void OnLanguageChange(string language)
        {
            _popupTitle.text = LanguageProcessor.GetString("ADD DEVICE");
            _popupDescription.text = LanguageProcessor.GetString("ADD YOUR FIRST ZENLANIX MONNITOR NOW!");
            
            _backButton.text = LanguageProcessor.GetString("BACK");
            _startButton.text = LanguageProcessor.GetString("START");
        }

        private void LoadPanels()
        {
            // Once a setup coordinator has been assigned, the null check keeps later calls from
            // loading another one. The coordinator arrives asynchronously and receives this
            // popup's action handler.
            if (_addDeviceSetupCoordinator == null)
            {
                _prefabLoader.LoadPopupAsObservable<AddDeviceSetupCoordinator>(new AddDeviceSetupModel())
                    .Subscribe(coordinator =>
                    {
                        _addDeviceSetupCoordinator = coordinator;
                        _addDeviceSetupCoordinator.Setup(_actionHandler);
                    });
            }
        }

        private void HandleOnClickBack()
        {
            _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.NoLicenses);
        }
        
        /// <summary>
        /// Called from the coordinator's Setup and stores the handler and loader before any of the
        /// wiring below uses them.
        /// </summary>
        public void SetActionHandler(IAddDeviceActions actionHandler, Tools.InjectionCoordinator injectionCoordinator, PrefabLoader prefabLoader)
        {
            _actionHandler = actionHandler;
            _prefabLoader = prefabLoader;
            
            // If the back button was not found, nothing is wired and the popup's visibility is
            // left as it is.
            if (_backButton != null)
            {
                LoadPanels();
                _backButton.OnClickAsObservable().Subscribe(_ => OnClickBack()).AddTo(this);
                _closeButton.OnClickAsObservable().Subscribe(_ => OnClickClose()).AddTo(this);
                _startButton.OnClickAsObservable().Subscribe(_ => OnClickNext()).AddTo(this);
                _injectionCoordinator = injectionCoordinator;
                _injectionCoordinator.Inject<LicensingPageComponent, UiManagment.UiManager>(Injection);
                // Sets the initial text without waiting for a language change event.
                OnLanguageChange(LanguageProcessor.CurrentLanguage);
                // The popup starts hidden, and ShowPopup must be called to display it.
                HidePopup();
            }
        }

        public void Setup(INoLicenseActions noLicenseActions)
        {
        }

        public void ShowPopup()
        {
            _container.style.display = DisplayStyle.Flex;
        }
        
        public void HidePopup()
        {
            _container.style.display = DisplayStyle.None;
        }
    }
}
