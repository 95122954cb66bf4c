/*
 * Drives the popup shown when no license is found, where the user picks between a subscription
 * path and a license-key path. The coordinator calls SetActionHandler once to pull in
 * dependencies, wire buttons and toggles, fill the localized text, start loading the two follow-up
 * popups and hide the container. ShowPopup later reveals it with both choices cleared. Continue
 * sends the user on according to the selected toggle and the first-time-user feature flag. Back
 * and Close both hide the popup and log out through the licensing page component.
 */
using System;
using Zenlanix.Global;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;

namespace Zenlanix.Components.Popups
{
    public class NoLicensePopupController : PrefabControllerBase
    {
        /// <summary>
        /// Every [Q] field is looked up by element name in the popup's UI document, so renaming an
        /// element in the layout leaves the field null.
        /// </summary>
        [Q("BackButton")] private Button _backButton;
        [Q("CloseButton")] private Button _closeButton;
        [Q("ContinueButton")] private Button _continueButton;
        
        [Q("HeaderTitle")] private Label _title;
        [Q("Subtitle")] private Label _subtitle;
        [Q("SubscriptionCardTitle")] private Label _subscriptionTitle;
        [Q("SubscriptionCardDescription")] private Label _subscriptionDescription;
        [Q("SubscriptionCardDevicesList")] private Label _subscriptionDevice;
        [Q("LicenseCardTitle")] private Label _licenseTitle;
        [Q("LicenseCardDescription")] private Label _licenseDescription;
        [Q("LicenseCardDevicesList")] private Label _licenseDevice;
        
        /// <summary>
        /// The two toggles act as a mutually exclusive pair, and the value-change handlers below
        /// keep at most one of them selected.
        /// </summary>
        [Q("SubscriptionCardToggle")] private Toggle _subscriptionToggle;
        [Q("LicenseCardToggle")] private Toggle _licenseToggle;

        [Q("Container")] private VisualElement _container;
        
        /// <summary>
        /// _addDevicePopupCoordinator and _enterLicensePopupCoordinator are assigned only when
        /// LoadPanels' asynchronous loads complete, not in SetActionHandler.
        /// </summary>
        private INoLicenseActions _actionHandler;
        private IAddDeviceActions _addDevicePopupCoordinator;
        private InjectionCoordinator _injectionCoordinator;
        private IMainMenuController _mainMenuController;
        private ILicensePopupActions _enterLicensePopupCoordinator;
        private IUiManager _uiManager;

        private PrefabLoader _prefabLoader;
        private LicensingPageComponent _licensingPageComponent;
        
        /// <summary>
        /// Callback for the injection coordinator; it keeps the licensing page component, UI
        /// manager and main menu controller, and the DeviceStateSource argument is not stored.
        /// </summary>
        private void Injection(LicensingPageComponent licensingPageComponent, UiManager uiManager, DeviceStateSource deviceStateSource, IMainMenuController mainMenuController)
        {
            _licensingPageComponent = licensingPageComponent;
            _uiManager = uiManager;
            _mainMenuController = mainMenuController;
        }
        
        /// <summary>
        /// Must run before ShowPopup, because it is what fills the dependency fields and subscribes
        /// the UI. Each subscription is tied to this component through AddTo and ends with it.
        /// </summary>
        public void SetActionHandler(INoLicenseActions actionHandler, InjectionCoordinator injectionCoordinator, PrefabLoader prefabLoader) 
        {
            _actionHandler = actionHandler;
            _injectionCoordinator = injectionCoordinator;
            _prefabLoader = prefabLoader;

            // Runs first because the button handlers below use _licensingPageComponent, _uiManager
            // and _mainMenuController, which only Injection sets.
            _injectionCoordinator.Inject<LicensingPageComponent, UiManager, DeviceStateSource, IMainMenuController>(Injection);

            // Add functionality to UI elements
            _backButton.OnClickAsObservable()
                .Subscribe(_ => OnClickBack())
                .AddTo(this);

            _closeButton.OnClickAsObservable()
                .Subscribe(_ => OnClickClose())
                .AddTo(this);

            _continueButton.OnClickAsObservable()
                .Subscribe(_ => OnClickContinue())
                .AddTo(this);
            
            // ObserveEveryValueChanged polls the toggle value every frame, so it also sees changes
            // made with SetValueWithoutNotify, which raise no UI change event.
            _subscriptionToggle.ObserveEveryValueChanged(x => x.value)
                .Subscribe(OnSubscriptionToggleValueChange)
                .AddTo(this);
            
            _licenseToggle.ObserveEveryValueChanged(x => x.value)
                .Subscribe(OnLicenseToggleValueChange)
                .AddTo(this);
            
            // The conversion lambda wraps OnLanguageChange directly, so relabelling happens inside
            // the language-change event itself. The empty Subscribe only ties attaching and
            // detaching the handler to this component's lifetime.
            Observable.FromEvent<LanguageDataModel.LanguageChange>(
                    h => new LanguageDataModel.LanguageChange(OnLanguageChange),
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += h,
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);
            
            // Fills the labels at once, because the language event fires only on later changes.
            OnLanguageChange();

            LoadPanels();
            
            // Starts hidden, and only ShowPopup makes it visible.
            _container.style.display = DisplayStyle.None;
        }

        /// <summary>
        /// Clears both choices on every show so that a selection from an earlier showing is not
        /// kept. The per-frame polling then sees the change and updates the Continue button.
        /// </summary>
        public void ShowPopup()
        {
            _container.style.display = DisplayStyle.Flex;
            
            // Reset selection state
            _subscriptionToggle.SetValueWithoutNotify(false);
            _licenseToggle.SetValueWithoutNotify(false);
        }

        /// <summary>
        /// Hiding from outside takes the same route as Back, so it also logs out.
        /// </summary>
        public void HidePopup()
        {
            OnClickBack();
        }

        /// <summary>
        /// Each label text comes from LanguageProcessor.GetString, keyed by the English text. The
        /// language argument is ignored, and the default lets the method be called with no
        /// argument.
        /// </summary>
        private void OnLanguageChange(string language = "")
        {
            _title.text = LanguageProcessor.GetString("NO LICENSE FOUND");
            _subtitle.text = LanguageProcessor.GetString("ARE YOU A LAUNCH PRO OR SUBSCRIPTION HOLDER?");
            _subscriptionTitle.text = LanguageProcessor.GetString("LAUNCH PRO OR SUBSCRIPTION");
            _subscriptionDescription.text = LanguageProcessor.GetString("PLEASE SELECT THIS ONE IF YOU HAVE ONE OF THE FOLLOWING DEVICES:");
            _subscriptionDevice.text = LanguageProcessor.GetString("Launch Pro, GC3S, LPi");
            _licenseTitle.text = LanguageProcessor.GetString("LICENSE KEY");
            _licenseDescription.text = LanguageProcessor.GetString("PLEASE SELECT THIS ONE IF YOU HAVE ONE OF THE FOLLOWING DEVICES:");
            _licenseDevice.text = LanguageProcessor.GetString("GC QUAD, GC3, GC Hawk");
            _backButton.text = LanguageProcessor.GetString("CLOSE");
            _continueButton.text = LanguageProcessor.GetString("CONTINUE");
        }

        /// <summary>
        /// Shared by Back, Close and HidePopup: hides the container and then calls HandleLogout on
        /// the licensing page component.
        /// </summary>
        private void OnClickBack()
        {
            _container.style.display = DisplayStyle.None;
            _licensingPageComponent.HandleLogout();
        }
        
        private void OnClickClose()
        {
            OnClickBack();
        }

        /// <summary>
        /// The subscription toggle is checked first, so it decides the route if both were somehow
        /// true. With neither selected, Continue only refreshes its own enabled state, which
        /// disables it.
        /// </summary>
        private void OnClickContinue()
        {
            if (_subscriptionToggle.value)
            {
                ServiceLocator.Instance.SubscriptionManager.SetIsLoggedInWithLicenseKey(false);
                // With the first-time-user flag on, the subscription route stays inside this popup
                // flow. With it off, it swaps the licensing page for the device-connection page.
                if (FeatureFlagController.UseFirstTimeUserWorkflow)
                {
                    // Users that IsBasicSilverOrGold accepts go straight to the main menu after
                    // the licensing page is hidden. Everyone else is sent to the add-device popup.
                    if (ServiceLocator.Instance.SubscriptionManager.IsBasicSilverOrGold())
                    {
                        _container.style.display = DisplayStyle.None;
                        _uiManager.HidePopup<LicensingPage>();
                        _mainMenuController.ShowMainMenu();
                    }
                    else
                    {
                        _container.style.display = DisplayStyle.None;
                        _addDevicePopupCoordinator.ShowPopup();
                    }
                }
                else
                {
                    _uiManager.HidePopup<LicensingPage>();
                    _uiManager.ShowPopup<PLMDeviceConnectionPage>(new DeviceConnectionUiData());
                }
            }
            else if (_licenseToggle.value)
            {
                // With the flag on, the license route opens the enter-license popup. With it off,
                // it switches the licensing page to its License panel.
                if (FeatureFlagController.UseFirstTimeUserWorkflow)
                {
                    _container.style.display = DisplayStyle.None;
                    _enterLicensePopupCoordinator.OnShowLicensePopup();
                }
                else
                {
                    _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.License);
                }
            }
            else 
            {
                UpdateContinueButton();
            }
        }

        /// <summary>
        /// Selecting one toggle clears the other without notify, and polling reports that cleared
        /// toggle on a later frame. For example, turning on the subscription toggle while the
        /// license toggle is on leaves only the subscription toggle on, and Continue stays enabled.
        /// </summary>
        private void OnSubscriptionToggleValueChange(bool isSelected) {
            if (isSelected) 
            {
                _licenseToggle.SetValueWithoutNotify(false);
            }
            
            UpdateContinueButton();
        }

        private void OnLicenseToggleValueChange(bool isSelected) 
        {
            if (isSelected) 
            {
                _subscriptionToggle.SetValueWithoutNotify(false);
            }
            
            UpdateContinueButton();
        }

        /// <summary>
        /// Continue is enabled exactly when at least one of the two toggles is on.
        /// </summary>
        private void UpdateContinueButton()
        {
            if (_subscriptionToggle.value || _licenseToggle.value)
            {
                _continueButton.SetEnabled(true);
            }
            else
            {
                _continueButton.SetEnabled(false);
            }
        }
        
        /// <summary>
        /// The null checks make loading happen only once per coordinator field. Each loaded
        /// coordinator is set up with the same INoLicenseActions handler that this controller
        /// received.
        /// </summary>
        private void LoadPanels()
        {
            if (_enterLicensePopupCoordinator == null)
            {
                _prefabLoader.LoadPopupAsObservable<EnterLicensePopupCoordinator>(new EnterLicensePopupModel())
                    .Subscribe(coordinator =>
                    {
                        _enterLicensePopupCoordinator = coordinator;
                        _enterLicensePopupCoordinator.Setup(_actionHandler);
                    });
            }

            if (_addDevicePopupCoordinator == null)
            {
                _prefabLoader.LoadPopupAsObservable<AddDevicePopupCoordinator>(new AddDevicePopupModel())
                    .Subscribe(
                        coordinator =>
                        {
                            _addDevicePopupCoordinator = coordinator;
                            _addDevicePopupCoordinator.Setup(_actionHandler);
                        }
                    );
            }
        }
    }
}
