using System;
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
    /// This class represents a button used for selecting and displaying directional tendencies within the Performance Fitting Results.
    /// It displays the provided directional tendency value as its label and triggers an action based on the selection.
    /// </summary>
    public class DirectionTendencySelectionButton : QuestionnaireTracersHighlighter
    {
        [Header("Dependencies")]
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Button _button;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private DirectionalTendency _directionalTendency; 

        /// <summary>
        /// Populates the button with data and sets event handling.
        /// </summary>
        /// <param name="dataFacade">The data facade containing potential data.</param>
        /// <param name="directionalTendency">The directional tendency to be displayed.</param>
        /// <param name="tracer">The highlighted tracer.</param>
        public void PopulateButton(QuestionnaireDataFacade dataFacade, DirectionalTendency directionalTendency, GameObject tracer)
        {
            // The tracer is stored in the inherited field so the highlighter base can show it for
            // this button.
            _questionnaireDataFacade = dataFacade;
            _directionalTendency = directionalTendency;
            _label.text = directionalTendency.ToString();
            _highlightedTracer = tracer;
        }

        /// <summary>
        /// Stores the shown tendency as the player's current one before advancing; the store must
        /// come first so the next state reads it.
        /// </summary>
        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetCurrentDirectionalTendency(_directionalTendency);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        private void Awake()
        {
            // Checks the serialized references before SetEvents wires anything to them.
            new UnityEngine.Object[] { _button, _label }.HandleNullChecks();
            SetEvents();
        }

        private void OnEnable()
        {
            // Listener is added on enable and removed on disable so a re-enabled button never
            // fires twice per click.
            _button.onClick.AddListener(ProceedToNextPanel);
        }
        
        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        } 
    }
}
