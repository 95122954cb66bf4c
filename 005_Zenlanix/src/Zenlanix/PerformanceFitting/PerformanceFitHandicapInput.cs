/*
 * Lets the player type a handicap with an on-screen calculator and a toggleable plus sign, then
 * validates and saves it. SetData loads the stored handicap and strips its decimals and plus sign
 * into the input field, turning the plus indicator on or off. It then hands that text to the
 * calculator controller and wires the plus-confirmation popup. The calculator pushes each edit
 * back through UpdateCalculatorInput, which also enables or disables Next. Next parses the text
 * and checks it against the range for the current plus state. It then either shows an error popup
 * or saves the value, with or without "+", and advances the workflow.
 */
using System;
using System.Globalization;
using Assets.Scripts.Components.PerformanceFittingComponents;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitHandicapInput : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private Button _nextButton;
        
        [Header("Dependencies")]
        [SerializeField] private Button _yesButton;
        [Header("Dependencies")]
        [SerializeField] private Button _noButton;
        [Header("Dependencies")]
        [SerializeField] private Button _closeButton;
        [Header("Dependencies")]
        [SerializeField] private Button _backspaceButton;

        [SerializeField] private TMP_Text _textNextButton;
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private GameObject _plusPopup;
        [SerializeField] private HandicapCalculatorController _handicapCalculatorController;
        [SerializeField] private GameObject _plusSymbol;

        private IUiManager _uiManager;
        /// <summary>
        /// Bounds used by ValidateData: 0 to 42 for a plain handicap, and 0 to 6 when the plus sign
        /// is shown.
        /// </summary>
        private const float MinValue = 0f;
        private const float MaxValue = 42f;
        private const float MaxPlusValue = 6f;
        /// <summary>
        /// These strings are passed to LanguageProcessor.GetString when the error popup is built.
        /// </summary>
        private const string TitleError = "Error Title";
        private const string DescriptionError = "Please input a handicap between +6 & 42";
        private const string Plus = "+";
        private const string Dot = ".";
        private const string Comma = ",";

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Turning the plus sign off is immediate, but turning it on goes through the confirmation
        /// popup. The popup's Yes button sets the sign, while its No and close buttons leave it
        /// off.
        /// </summary>
        public void SwitchPlusSymbol()
        {
            if (_plusSymbol.activeInHierarchy)
            {
                _plusSymbol.SetActive(false);
            }
            else
            {
                ShowHidePlusPopup(true);
            }
        }
        
        protected override void SetData()
        {
            // HandleHandicapValue runs first so the plus indicator is set before the calculator
            // gets the bare number; a stored "+3.0" shows the sign and puts "3" in the field.
            string handicapValue = HandleHandicapValue(questionnaireDataFacade.GetHandicap());
                
            _inputField.text = handicapValue;
            _handicapCalculatorController.Init(this, handicapValue);
            _handicapCalculatorController.OnUpdateStringAction += UpdateCalculatorInput;
            // The popup listeners are added here rather than in OnEnable, so they stay attached
            // while the panel is disabled.
            _yesButton.onClick.AddListener(() =>
            {
                OnPopupClickHandler(true);
            });
            _noButton.onClick.AddListener(() =>
            {
                OnPopupClickHandler(false);
            });
            _closeButton.onClick.AddListener(() =>
            {
                OnPopupClickHandler(false);
            });
            
            // Sets the Next and backspace state for the loaded text, so an empty stored handicap
            // starts with both disabled.
            UpdateNextButton();
        }

        protected override void GeneratePanel()
        {
        }

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_nextButton, _inputField, _plusPopup, _textNextButton, _yesButton, _noButton, _closeButton, _plusSymbol, _backspaceButton);
        }
        
        private void OnDestroy()
        {
            // UpdateCalculatorInput is detached before the controller is disposed, so no further
            // edits are pushed into this panel once it is destroyed.
            _handicapCalculatorController.OnUpdateStringAction -= UpdateCalculatorInput;
            _handicapCalculatorController.Dispose();
            _yesButton.onClick.RemoveListener(() => { OnPopupClickHandler(true); });
            _noButton.onClick.RemoveListener(() => { OnPopupClickHandler(false); });
            _noButton.onClick.RemoveListener(() => { OnPopupClickHandler(false); });
        }

        private void OnEnable()
        {
            _nextButton.onClick.AddListener(GoToNextPanel);
        }

        private void OnDisable()
        {
            _nextButton.onClick.RemoveListener(GoToNextPanel);
        }

        private void GoToNextPanel()
        {
            // Invariant culture with NumberStyles.Any accepts a leading sign and treats "." as the
            // decimal point. Text that fails to parse is only logged, and the panel stays where it
            // is. Empty text normally can't reach here because UpdateNextButton disables Next.
            if (float.TryParse(_inputField.text, NumberStyles.Any, CultureInfo.InvariantCulture, out float value))
            {
                ValidateData(value);
                return;
            }

            Logger.LogError("Can't parse value from calculator");
        }

        private void UpdateCalculatorInput(string output)
        {
            _inputField.text = output;
            UpdateNextButton();
        }

        private void ValidateData(float handicapValue)
        {
            bool isPlus = _plusSymbol.activeInHierarchy;

            // A plus zero equals zero, so it is saved without the sign and checked against the
            // plain range.
            if (handicapValue == 0 && isPlus)
            {
                isPlus = false;
            }

            // If it have Plus Sign in UI then it can accept between 0 - 6
            if (isPlus)
            {
                // With the sign shown, 4 passes and is saved as "+4", while 7 opens the error
                // popup. Without the sign, 30 passes as "30", while 43 or any negative value opens
                // the error popup.
                if (handicapValue < MinValue || handicapValue > MaxPlusValue)
                {
                    ShowErrorMessage();
                    return;
                }
            }
            // If it have no Plus Sign in UI then it can accept between 0 - 42
            else if (handicapValue < MinValue || handicapValue > MaxValue)
            {
                ShowErrorMessage();
                return;
            }
            string temp = isPlus ? Plus + handicapValue.ToString() : handicapValue.ToString();

            // Save data based on UI state
            questionnaireDataFacade.SetHandicap(isPlus == true ? Plus + handicapValue.ToString() : temp);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        private void ShowErrorMessage()
        {
            // A new information popup is created on each failure, with localised title and message
            // and no callback, so closing it leaves the player on this panel.
            _uiManager.CreatePage<InformationPopup>()
                .SetActive(true, new ErrorMessageUiData
                {
                    Title = LanguageProcessor.GetString(TitleError),
                    Message = LanguageProcessor.GetString(DescriptionError),
                    Callback = null
                });
        }

        /// <summary>
        /// Returns the number as the input field should show it and, as a side effect, sets the
        /// plus indicator. Null becomes an empty string and leaves the indicator as it was.
        /// </summary>
        private string HandleHandicapValue(string handicap)
        { 
            if (handicap == null)
            {
                return string.Empty;
            }
            
            bool haveHandicapPlusSymbol = handicap.Contains(Plus);

            _plusSymbol.SetActive(haveHandicapPlusSymbol);
            
            // strip decimal points since we no longer use them
            if (handicap.Contains(Dot) || handicap.Contains(Comma))
            {
                // Everything from the first period onward is dropped, or from the first comma if
                // there is no period: "+5.4" becomes "+5" and "12,0" becomes "12".
                int indexOfSymbol = handicap.Contains(Dot) ? handicap.IndexOf(Dot) : handicap.IndexOf(Comma);
                handicap = handicap.Substring(0, indexOfSymbol);
            }

            // special conversion if handicap have a Plus symbol
            if (haveHandicapPlusSymbol)
            {
                // Only the first "+" is removed, so "+5" becomes "5"; from here on the sign is
                // held only in the _plusSymbol state.
                handicap = handicap.Remove(handicap.IndexOf(Plus), 1);
            }

            return handicap;
        }
        
        private void UpdateNextButton()
        {
            // Next and backspace are usable only when the field has text, and the Next label turns
            // grey when they are not.
            bool isActive = _inputField.text.Length > 0;

            _nextButton.interactable = isActive;
            _backspaceButton.interactable = isActive;
            _textNextButton.color = (isActive) ? Color.black : Color.grey;
        }

        private void ShowHidePlusPopup(bool isShow)
        {
            _plusPopup.SetActive(isShow);
        }

        private void OnPopupClickHandler(bool confirm)
        {
            ShowHidePlusPopup(false);
            // Confirm is true only from the popup's Yes button; No and close pass false, so
            // dismissing the popup leaves the plus sign off.
            _plusSymbol.SetActive(confirm);
        }
    }
}
