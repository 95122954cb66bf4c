/*
 * Runs a popup where the user types a 16-character license key. A hidden text field takes every
 * keystroke, and its cleaned value is shown as four groups of four characters in labels, with one
 * of four toggles marked as the active group. Button clicks and the coordinator's close, cancel
 * and show streams all lead to methods that switch the container's display. Continue reads the
 * hidden field, rejects short keys with an error border, and otherwise awaits license activation,
 * then shows either the licensing page's success panel or an error. The licensing page component
 * arrives through the injection callback registered in the three-argument Setup; continue and the
 * non-first-time back path depend on it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Zenlanix.EventSystem;
using Zenlanix.Global.Settings;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;
using static Zenlanix.Global.FeatureFlagController;

namespace Zenlanix.Components.Popups
{
    public class EnterLicensePopupController : PrefabControllerBase
    {
        private IEnterLicenseActionHandler _actionHandler;

        [Q("Container")]
        private VisualElement _container;

        [Q("Panel")]
        private VisualElement _panel;

        [Q("CloseButton")]
        private Button _closeButton;

        [Q("BackButton")]
        private Button _backButton;

        [Q("ContinueButton")]
        private Button _continueButton;

        [Q("SupportButton")]
        private Button _supportButton;

        [Q("InputFieldsContainer")]
        private VisualElement _inputFieldsContainer;

        [Q("HiddenInputField")]

        private TextField _hiddenInputField;

        [Q("InputField1")]
        private Toggle _input1;

        [Q("InputField2")]
        private Toggle _input2;

        [Q("InputField3")]
        private Toggle _input3;

        [Q("InputField4")]
        private Toggle _input4;

        [Q("Field1Label")]
        private Label _label1;

        [Q("Field2Label")]
        private Label _label2;

        [Q("Field3Label")]
        private Label _label3;

        [Q("Field4Label")]
        private Label _label4;

        [Q("ErrorContainer")]
        private VisualElement _errorContainer;

        [Q("ErrorMessage")]
        private Label _errorMessage;

        [Q("PopupTitle")]
        private Label _panelTitle;

        [Q("EnterLicenseTitle")]
        private Label _panelDescription;

        /// <summary>
        /// Parallel lists indexed by key group: entry i is the toggle and the label for characters
        /// 4*i to 4*i+3.
        /// </summary>
        protected List<Toggle> _inputFields;
        protected List<Label> _labels;
        
        /// <summary>
        /// Full key length; the labels and the input trimming both assume four groups of four.
        /// </summary>
        private const int SerialNumberLength = 16;
        private int _currentFocus;
        private int _selectedCaretValue;
        private bool _candidateMoveToPrev;
        private bool _candidateMoveToNext;
        private const float SelectDelay = 0.2f;
        private const float MobilePanelPosition = -161f;
        private const string SupportLink = "https://support.example/support";
        private const string ErrorMessageTitle = "Invalid Key";
        private const string ErrorMessageMessage = "An invalid license key was entered";
        private const string ErrorClass = "error-border";
        /// <summary>
        /// Four asterisks, matching the '*' padding SplitInParts uses to fill empty positions.
        /// </summary>
        private const string Placeholder = "****";
        /// <summary>
        /// Matches any character that is not an ASCII letter or digit, so dashes, spaces and other
        /// symbols are removed from the key as it is typed.
        /// </summary>
        private const string CleanStringPattern = "[^a-zA-Z0-9]";
        
        [Inject] private LicensingController _licensingController;
        
        private LicensingPageComponent _licensingPageComponent;
        private InjectionCoordinator _injectionCoordinator;
        private UiManager _uiManager;
        private PrefabLoader _prefabLoader;
        private INoLicenseActions _noLicensePopupCoordinator;
        
        /// <summary>
        /// The hidden field's current length, which already reflects the cleaning and trimming done
        /// in OnInput.
        /// </summary>
        private int CurrentCharacterCount => _hiddenInputField.text.Length;
        private bool _hasEnteredText;
        private bool _canAnimateForKeyboard = true;

        /// <summary>
        /// Callback passed to the injection coordinator in Setup; it receives the licensing page
        /// component and UI manager once they can be resolved.
        /// </summary>
        private void Injection(LicensingPageComponent licensingPageComponent, UiManager uiManager)
        {
            _licensingPageComponent = licensingPageComponent;
            _uiManager = uiManager;
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            _closeButton.OnClickAsObservable().Subscribe(_ => OnClickClose()).AddTo(this);
            _backButton.OnClickAsObservable().Subscribe(_ => OnClickBack()).AddTo(this);
            _continueButton.OnClickAsObservable().Subscribe(_ => OnClickContinue()).AddTo(this);
            _supportButton.OnClickAsObservable().Subscribe(_ => OnClickSupportButton()).AddTo(this);

            // Built after base.Awake so the query-bound elements are available; the order of
            // entries fixes which toggle and label belong to which key group.
            _inputFields = new List<Toggle>()
            {
                _input1,
                _input2,
                _input3,
                _input4,
            };
            
            _labels = new List<Label>()
            {
                _label1,
                _label2,
                _label3,
                _label4,
            };
            
            // Every change to the hidden field, typed or set in code with notification, is cleaned
            // and mirrored into the labels by OnInput.
            _hiddenInputField.OnValueChangeObservable().Subscribe(e =>
            {
                OnInput(e);
            }).AddTo(this);
            
            _errorContainer.SetDisplay(false);
            // Runs the back logic at start-up, so the popup begins hidden.
            OnClickClose();
            
            // The conversion ignores the observable's own handler and puts
            // LicenseKeyInvalidHandler directly on the event; the empty Subscribe only attaches
            // it, and AddTo removes it when this component is destroyed.
            Observable.FromEvent<Action<string, string>>(
                    handler => LicenseKeyInvalidHandler,
                    h => EventManager.Instance.GetEvent<OnLicenseKeyInvalid>().doubleStringsEvent += h,
                    h => EventManager.Instance.GetEvent<OnLicenseKeyInvalid>().doubleStringsEvent -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);

            // Same pattern as above: UpdateTranslation is added to the language-change event for
            // the lifetime of this component.
            Observable.FromEvent<LanguageDataModel.LanguageChange>(
                    handler => UpdateTranslation,
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += h,
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);

            HideLicensePanel();
        }
        
        public void Setup(INoLicenseActions noLicenseActions)
        {
            _noLicensePopupCoordinator = noLicenseActions;
        }
        
        /// <summary>
        /// Called once from the coordinator's constructor; each subscription ends when this
        /// component is destroyed.
        /// </summary>
        public void Setup(IEnterLicenseActionHandler enterLicenseActionHandler, InjectionCoordinator injectionCoordinator, PrefabLoader prefabLoader)
        {
            enterLicenseActionHandler.OnCloseMenuObservable.Subscribe(_ =>
            {
                OnClickClose();
            }).AddTo(this);

            enterLicenseActionHandler.OnCancelMenuObservable.Subscribe(_ =>
            {
                OnClickBack();
            }).AddTo(this);

            enterLicenseActionHandler.OnShowMenuObservable.Subscribe(_ =>
            {
                OnClickShow();
            }).AddTo(this);

            _prefabLoader = prefabLoader;
            
            _injectionCoordinator = injectionCoordinator;
            // Defers the licensing page and UI manager assignment to the injection coordinator,
            // which calls Injection with them.
            _injectionCoordinator.Inject<LicensingPageComponent, UiManager>(Injection);
        }

        /// <summary>
        /// Takes a screen-space press and marks the toggle under it as the active group; a press
        /// outside all toggles changes nothing.
        /// </summary>
        public void OnMouseDown(Vector2 pos)
        {
            // Converts to the container's local space so the point can be compared with each
            // toggle's localBound.
            pos = _inputFieldsContainer.ScreenToLocal(pos);
            
            foreach (var input in _inputFields)
            {
                var isInside = input.localBound.Contains(pos);
                // Every toggle containing the point is selected in turn, so if bounds overlap, the
                // last one in the list wins.
                if (isInside)
                {
                    var index = _inputFields.IndexOf(input);
                    SetSelectedField(index);
                }
            }
        }
        
        private void InitializeView()
        {
            _errorContainer.SetDisplay(false);
            SetErrorClass(false);
            UpdateTranslation();
            
            // Focus happens after a short timer, and that timer also clears the field, so each
            // opening starts with an empty key.
            SetFocusWithDelay(_hiddenInputField);
        }

        private void ShowLicensePanel()
        {
            this.LogInc(LogColors.RED);
            
            InitializeView();
                        
            _container.SetDisplay(true);
        }

        public void SetActionHandler(IEnterLicenseActionHandler actionHandler)
        {
            _actionHandler = actionHandler;
        }

        /// <summary>
        /// Async void, so callers such as the continue button do not wait for activation to finish.
        /// </summary>
        protected virtual async void EnteredLicenseKeyAsync()
        {
            var userEnteredString = GetLicenseString();
            
            // GetLicenseString returns empty for a key under 16 characters, after it has already
            // shown the error border, so no activation is attempted.
            if(string.IsNullOrEmpty(userEnteredString)) return;
            
            // The loading object stays on while activation is awaited and is turned off after both
            // the valid and the invalid branch.
            _licensingPageComponent.LoadingObjectSetActive(true);

            var result =
                await _licensingController.ActivateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.FSXPro, userEnteredString);
            
            // Invalid
            if (!result)
            {
                SetErrorState(true, ErrorMessageTitle, ErrorMessageMessage);
            }
            // Valid
            else
            {
                _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.Success);
                HideLicensePanel();
            }
            
            _licensingPageComponent.LoadingObjectSetActive(false);
            
        }
        
        void OnClickSupportButton()
        {
            Application.OpenURL(SupportLink);
        }
        
        void OnClickContinue()
        {
            EnteredLicenseKeyAsync();
        }

        /// <summary>
        /// Close uses this same path. With the first-time-user flag on, it returns to the
        /// no-license popup if one was provided; otherwise the licensing page chooses a panel by
        /// its current scenario.
        /// </summary>
        void OnClickBack()
        {
            if (UseFirstTimeUserWorkflow)
            {
                _noLicensePopupCoordinator?.ShowPopup();
            }
            else
            {
                switch (_licensingPageComponent.CurrentScenario)
                {
                    case LicensingPageComponent.Scenario.NoLicenses:
                        _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.NoLicenses);
                        break;
                    case LicensingPageComponent.Scenario.NoLicensesAvailable:
                        _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.ActivatedLicenses);
                        break;
                    // Any scenario not listed logs the user out rather than showing a panel.
                    default:
                        _licensingPageComponent.HandleLogout();
                        break;
                }
            }

            // Hiding and clearing the error run in every branch, so the popup never stays visible
            // after back or close.
            HideLicensePanel();

            _errorContainer.SetDisplay(false);
        }
        
        void OnClickClose()
        {
            OnClickBack();
        }

        void OnClickShow()
        {
            ShowLicensePanel();
        }
        
        /// <summary>
        /// Example: typing "ab-12" becomes "ab12", the labels show "ab12", "****", "****", "****",
        /// and the selection moves to the second toggle.
        /// </summary>
        private void OnInput(ChangeEvent<string> e)
        {
            var newInput = e.newValue;
            newInput = Regex.Replace(newInput, CleanStringPattern, "");
            newInput = newInput.Length > SerialNumberLength ? newInput.Substring(0, SerialNumberLength) : newInput;
            // Writes the cleaned value back without notify so this handler does not run again on
            // its own correction.
            _hiddenInputField.SetValueWithoutNotify(newInput);
            
            var split = SplitInParts(newInput);
            for (var i = 0; i < split.Count; ++i)
            {
                _labels[i].text = split[i];
            }
            
            // A full key leaves the selection where it is; otherwise floor(16 * 0.25) = 4 would be
            // clamped to the last toggle anyway.
            if(CurrentCharacterCount == SerialNumberLength) return;
            // An empty field with the flag unset does not move the selection, which covers the
            // clear done by SetFocusWithDelay.
            if (string.IsNullOrEmpty(newInput) && _hasEnteredText == false) return;

            // Picks the group the next character will fall into: lengths 0 to 3 give 0, 4 to 7
            // give 1, 8 to 11 give 2, and 12 to 15 give 3.
            var index = Mathf.FloorToInt(newInput.Length * 0.25f);
            SetSelectedField(index);
            
            if (newInput.Length > 0)
            {
                _hasEnteredText = false;
            }
        }

        private void SetSelectedField(int index)
        {
            // Clamps to the last toggle, so an index past the end selects the fourth group; a
            // negative index is not handled here.
            index = Math.Min(index, _inputFields.Count - 1);
            
            var setInput = _inputFields[index];

            foreach (var input in _inputFields)
            {
                // Exactly one toggle ends up on, without raising change events on any of them.
                input.SetValueWithoutNotify(input == setInput);
            }
        }
        
        /// <summary>
        /// Waits SelectDelay seconds before focusing, then resets the entered key and the error
        /// border and selects the field's contents.
        /// </summary>
        private void SetFocusWithDelay(TextField target)
        {
            _canAnimateForKeyboard = false;

            Observable.Timer(TimeSpan.FromSeconds(SelectDelay)).Subscribe(_ =>
            {
                target.Focus();

                // Assigning value, unlike SetValueWithoutNotify, raises a change event, so OnInput
                // runs and resets the labels to asterisks.
                target.value = string.Empty;
                _currentFocus = 0;
                SetErrorClass(false);

                _canAnimateForKeyboard = true;

                target.SelectAll();
            });
        }
        
        /// <summary>
        /// Pads to 16 with '*' and cuts the result into 4-character pieces; for input of 16
        /// characters or fewer this always gives four parts.
        /// </summary>
        List<string> SplitInParts(string s) 
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));

            List<string> parts = new List<string>();
            s = s.PadRight(SerialNumberLength, '*');

            // Input longer than 16 is not padded and yields more parts, which would exceed the
            // four labels; OnInput trims to 16 first to prevent this.
            for (int i = 0; i < s.Length; i += 4)
            {
                parts.Add(s.Substring(i, Math.Min(4, s.Length - i)));
            }

            return parts;
        }

        /// <summary>
        /// Called by the key-invalid event with the title and message it carries.
        /// </summary>
        private void LicenseKeyInvalidHandler(string titleString, string errorString)
        {
            SetErrorState(true, titleString, errorString);
        }

       protected string GetLicenseString()
        {
            var licenseString = string.Empty;
            
            // The error container and border are shown here, so callers only need to check for an
            // empty result.
            if (CurrentCharacterCount < SerialNumberLength)
            {
                _errorContainer.SetDisplay(true);
                SetErrorClass(true);
                return licenseString;
            }

            return _hiddenInputField.value;
        }
        
        /// <summary>
        /// An empty title or message leaves the label's current text in place; error false hides
        /// the container and removes the border.
        /// </summary>
        protected void SetErrorState(bool error, string errorTitleString = "", string errorString = "")
        {
            if (error)
            {
                if (errorTitleString != string.Empty)
                {
                    _errorMessage.text = errorTitleString;
                }
                
                if (errorString != string.Empty)
                {
                    _errorMessage.text = errorString;
                }
                
                _errorContainer.SetDisplay(true);
                SetErrorClass(true);
            }
            else
            {
                _errorContainer.SetDisplay(false);
                SetErrorClass(false);
            }
        }

        /// <summary>
        /// Clears the border but not the error container, which OnClickBack and InitializeView hide
        /// themselves.
        /// </summary>
        void HideLicensePanel()
        {
            SetErrorClass(false);
            
            _container.SetDisplay(false);
        }
        
        /// <summary>
        /// The string parameter matches the language-change delegate and is not read; each text is
        /// looked up again in the current language.
        /// </summary>
        private void UpdateTranslation(string language = "")
        {
            _panelTitle.text = LanguageProcessor.GetString("LICENSE KEY");
            _panelDescription.text = LanguageProcessor.GetString("Enter Your License Key");
            _backButton.text = LanguageProcessor.GetString("BACK");
            _continueButton.text = LanguageProcessor.GetString("CONTINUE");
            // This also replaces any error text set earlier, so the error label reverts to the
            // generic message on every language change and every time the panel opens.
            _errorMessage.text = LanguageProcessor.GetString("License key not found, please try again or contact our");
            _supportButton.text = LanguageProcessor.GetString("SUPPORT TEAM");
        }
        
        /// <summary>
        /// Adds or removes the error border on all four toggles; the contains checks make repeated
        /// calls harmless.
        /// </summary>
        private void SetErrorClass(bool addClass)
        {
            for (var i = 0; i < _inputFields.Count; ++i)
            {
                if (addClass)
                {
                    if (_inputFields[i].ClassListContains(ErrorClass) == false)
                    {
                        _inputFields[i].AddToClassList(ErrorClass);
                    }
                }
                else
                {
                    if (_inputFields[i].ClassListContains(ErrorClass))
                    {
                        _inputFields[i].RemoveFromClassList(ErrorClass);
                    }
                }
            }
        }
    }
}
