/*
 * A button for the desired shot direction. PopulateButton stores the facade and the
 * DirectionalTendency, which is shown as the label, and hands the tracer object to the
 * QuestionnaireTracersHighlighter base through _highlightedTracer. A click saves the tendency with
 * SetDesiredDirectionalTendency and raises OnMoveToNextSubworkflowState.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class DirectionTendencyDesiredSelectionButton : QuestionnaireTracersHighlighter
    {
        [Header("Dependencies")]
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private Button _button;
    
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private DirectionalTendency _directionalTendency;
        
        public void PopulateButton(QuestionnaireDataFacade dataFacade, DirectionalTendency direction, GameObject tracer)
        {
            _questionnaireDataFacade = dataFacade;
            _directionalTendency = direction;
            _label.text = direction.ToString();
            _highlightedTracer = tracer;
        }

        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetDesiredDirectionalTendency(_directionalTendency);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        #region Unity

        private void Awake()
        {
            new UnityEngine.Object[]
            {
                _button,
                _label
            }.HandleNullChecks();
            // SetEvents comes from the base class and runs once here, after the null checks, not
            // on each enable.
            SetEvents();
        }

        private void OnEnable()
        {
            // Only the click listener is tied to the enabled period.
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }
        
        #endregion
    }
}
