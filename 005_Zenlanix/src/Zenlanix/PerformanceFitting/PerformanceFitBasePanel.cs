using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Interfaces;
using Zenlanix.EventSystem;
using UnityEngine;

namespace Zenlanix.PerformanceFitting
{
    /// <summary>
    /// Represents the base class for the panels used in the Performance Fitting questionnaire.
    /// </summary>
    public abstract class PerformanceFitBasePanel : MonoBehaviour, IQuestionnairePanel
    {
        /// <summary>
        /// Set only through DataInject; SetData and the "Don't know" handler use it, so injection
        /// must happen before PopulatePanel.
        /// </summary>
        protected QuestionnaireDataFacade questionnaireDataFacade;
        protected const string ErrorMessage = "Count of objects in _blueTracers and _highlightedTracers should be equal";

        /// <summary>
        /// Abstract method to set the necessary data for the panel.
        /// </summary>
        protected abstract void SetData();

        /// <summary>
        /// Abstract method to generate the panel with its components.
        /// </summary>
        protected abstract void GeneratePanel();
        
        /// <summary>
        /// Populates the panel with data and generates its components.
        /// </summary> 
        public virtual void PopulatePanel()
        {
            // SetData runs first because GeneratePanel builds buttons from the data it loads.
            SetData();
            GeneratePanel();
        }

        /// <summary>
        /// Injects the data facade into the base panel.
        /// </summary>
        /// <param name="facade">The data facade to be injected.</param>
        public void DataInject(QuestionnaireDataFacade facade)
        {
            questionnaireDataFacade = facade;
        }

        /// <summary>
        /// Sets the "Don't know" button action and invokes the "OnMoveToNextSubworkflowState" event which causes the current step to progress.
        /// </summary>
        protected virtual void SetDontKnowButton()
        {
            // The base "Don't know" stores nothing and only advances; subclasses that must record
            // an answer override it.
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
    }
}
