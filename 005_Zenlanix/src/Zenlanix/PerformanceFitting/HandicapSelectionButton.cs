using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    /// <summary>
    /// This class represents a button used for selecting and displaying a handicap value within the Performance Fitting questionnaire.
    /// It displays the provided handicap value as its label and triggers an action based on the selection.
    /// </summary>
    public class HandicapSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Button _button;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private string _handicap;

        /// <summary>
        /// Populates the button with data and sets event handling.
        /// </summary>
        /// <param name="dataFacade">The data facade containing potential data.</param>
        /// <param name="handicapValue">The handicap value to be displayed.</param>
        public void PopulateButton(QuestionnaireDataFacade dataFacade, string handicapValue)
        {
            _questionnaireDataFacade = dataFacade;
            // The handicap is kept as the label string and passed to the facade unchanged.
            _handicap = handicapValue;
            _label.text = handicapValue;
        }

        /// <summary>
        /// Proceeds to the next panel after sending the data to the main controller.
        /// </summary>
        protected override void ProceedToNextPanel()
        {
            // The value is stored before the event fires so the next state can read it.
            _questionnaireDataFacade.SetHandicap(_handicap);
            
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        private void Awake()
        {
            new UnityEngine.Object[] { _button, _label }.HandleNullChecks();
        }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable so each click runs the handler once.
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }
    }
}
