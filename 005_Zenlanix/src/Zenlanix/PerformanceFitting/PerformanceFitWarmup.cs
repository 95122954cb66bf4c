/*
 * Questionnaire panel that stores the QuestionnaireDataFacade passed to DataInject; PopulatePanel
 * has an empty body, so calling it has no effect.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitWarmup : MonoBehaviour, IQuestionnairePanel
    {
        private QuestionnaireDataFacade _questionnaireDataFacade;
        
        public void DataInject(QuestionnaireDataFacade questionnaireDataFacade)
        {
            _questionnaireDataFacade = questionnaireDataFacade;
        }
        
        public void PopulatePanel()
        {
        }
    }

}
