/*
 * Opening panel of the questionnaire: its single button fires the next-sub-state event to reach
 * the first question. It takes the questionnaire data facade through DataInject and keeps it in a
 * field, and its PopulatePanel has no body.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Interfaces;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitStart : MonoBehaviour, IQuestionnairePanel
    {
        [SerializeField] private Button _letsGoButton;

        private QuestionnaireDataFacade _questionnaireDataFacade;

        public void PopulatePanel()
        {
            
        }

        private void StartQuestionnaire()
        {
            // Fires the same next-sub-state event the question panels use after an answer.
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_letsGoButton);
        }
             
        private void OnEnable()
        {
            _letsGoButton.onClick.AddListener(StartQuestionnaire);
        }

        private void OnDisable()
        {
            _letsGoButton.onClick.RemoveListener(StartQuestionnaire);
        }

        public void DataInject(QuestionnaireDataFacade questionnaireDataFacade)
        {
            // The facade passed in is the only state this panel keeps.
            _questionnaireDataFacade = questionnaireDataFacade;
        }
    }
}
