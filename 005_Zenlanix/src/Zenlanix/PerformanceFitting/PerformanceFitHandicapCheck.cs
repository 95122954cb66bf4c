/*
 * Shows the handicap already stored in the player's profile and asks whether it still applies.
 * When the panel is generated, a missing handicap skips the question as if No were pressed.
 * Otherwise the value is shown with everything from the first period or comma onward cut off. Yes
 * saves the profile value unchanged as the questionnaire answer and jumps straight to driver
 * selection. No moves on to the next sub state. Button listeners are attached only while the panel
 * is enabled.
 */
using System;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Interfaces;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Zenlanix.EventSystem;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenlanix.Extensions;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitHandicapCheck : PerformanceFitBasePanel, IQuestionnairePanel
    {
        [Header("Dependencies")]
        [SerializeField] private Button _yesButton;
        [SerializeField] private Button _noButton;
        [SerializeField] private TMP_Text _handicapValue;
        private QuestionnaireDataFacade _questionnaireDataFacade;
        
        private const string Period = ".";
        private const string Comma = ",";
        
        protected override void SetData()
        {
            _questionnaireDataFacade = questionnaireDataFacade;
        }

        protected override void GeneratePanel()
        {
            string handicap = _questionnaireDataFacade.GetPlayer().Info.Handicap;

            // A null handicap leaves nothing to confirm, so the panel advances at once through the
            // same path as the No button.
            if (handicap == null)
            {
                NoButtonClicked();
                return;
            }
            
            // strip decimal points since we no longer use them
            _handicapValue.text = ConvertString(handicap);
        }

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_yesButton, _noButton, _handicapValue); 
        }

        private void OnEnable()
        {
            _yesButton.onClick.AddListener(YesButtonClicked);
            _noButton.onClick.AddListener(NoButtonClicked);
        }

        private void OnDisable()
        {
            _yesButton.onClick.RemoveListener(YesButtonClicked);
            _noButton.onClick.RemoveListener(NoButtonClicked);
        }

        private void YesButtonClicked()
        {
            // The stored answer is the raw profile string, not the trimmed text on screen: "12.5"
            // is saved as "12.5" although "12" is shown.
            _questionnaireDataFacade.SetHandicap(_questionnaireDataFacade.GetPlayer().Info.Handicap);
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>().InvokeType(typeof(DriverSelectionState));
        }
        
        private void NoButtonClicked()
        {
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        // Converting xx.xx to xx
        private string ConvertString(string targetString)
        {
            string convertedString = targetString;
            int indexOfSymbol = -1;
            
            if (targetString.Contains(Period))
            {
                indexOfSymbol = targetString.IndexOf(Period);
            }
            else if (targetString.Contains(Comma))
            {
                indexOfSymbol = targetString.IndexOf(Comma);
            }

            // Requiring an index above zero leaves a string that starts with the separator
            // untouched: "12.5" becomes "12" and "7,3" becomes "7", but ".5" stays ".5". A period
            // found anywhere wins over a comma.
            if (indexOfSymbol > 0)
            {
                convertedString = convertedString.Substring(0, indexOfSymbol);
            }

            return convertedString;
        }
    }
}
