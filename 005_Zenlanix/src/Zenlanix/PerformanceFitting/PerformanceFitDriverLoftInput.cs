/*
 * Reads a driver loft typed through a calculator widget, checks it is within range, and stores it.
 * SetData starts the calculator and subscribes to its string output, which is copied into the
 * input field; OnDestroy unsubscribes and disposes it. Pressing Next parses the field: a number
 * outside 5 to 15.5 opens an error popup through the injected IUiManager, and a number inside that
 * range is saved before a jump to the shaft-flex state.
 */
using System.Globalization;
using Assets.Scripts.Components.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitDriverLoftInput : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private Button _nextButton;
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private LoftCalculatorController _loftCalculatorController;
        
        /// <summary>
        /// Both limits are inclusive: 5 and 15.5 pass, while 4.9 and 15.6 open the error popup.
        /// </summary>
        private const float MinValue = 5;
        private const float MaxValue = 15.5f;
        private const string TitleError = "Error";
        private const string DescriptionError = "Please input a driver loft value between 5 and 15.5 degrees";
        private IUiManager _uiManager;
        
        /// <summary>
        /// Zenject calls this method to supply the IUiManager used for the error popup.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager) => _uiManager = uiManager;

        protected override void SetData()
        {
            _loftCalculatorController.Init();
            _loftCalculatorController.OnUpdateStringAction += UpdateCalculatorInput;
        }

        /// <summary>
        /// Nothing is generated, because the input field and calculator are already part of the
        /// panel.
        /// </summary>
        protected override void GeneratePanel() { }

        private void Awake()
        {
            this.HandleNullChecks(_nextButton, _inputField);
        }

        private void OnDestroy()
        {
            _loftCalculatorController.OnUpdateStringAction -= UpdateCalculatorInput;
            _loftCalculatorController.Dispose();
        }

        private void OnEnable()
        {
            _nextButton.onClick.AddListener(GoToNextPanel);
        }

        private void OnDisable()
        {
            _nextButton.onClick.RemoveListener(GoToNextPanel);
        }

        /// <summary>
        /// Parses with the invariant culture, so "10.5" reads as 10.5 whatever the device locale.
        /// Text that cannot be parsed is only logged, with no popup and no move.
        /// </summary>
        private void GoToNextPanel()
        {
            float valueToStore = 0;

            if (float.TryParse(_inputField.text, NumberStyles.Any, CultureInfo.InvariantCulture, out valueToStore))
            {
                ValidateData(valueToStore);
                
                return;
            }
            
            Logger.LogError("Can't parse value from calculator");
        }

        private void UpdateCalculatorInput(string output)
        {
            _inputField.text = output;
        }

        private void ValidateData(float loftValue)
        {
            if (loftValue < MinValue || loftValue > MaxValue)
            {
                // Feedback
                _uiManager.CreatePage<InformationPopup>(null).SetActive(true, new ErrorMessageUiData
                {
                    Title = TitleError,
                    Message = DescriptionError,
                    Callback = null
                });

                return;
            }
            
            questionnaireDataFacade.SetClubLoft(loftValue);
            // Jumps straight to the shaft-flex state instead of raising the next-state event.
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>().InvokeType(typeof(ShaftFlexSelectionState));
        }
    }
}
