/*
 * Sub-state controller for signature fit results that registers OptimalState and SummaryState.
 * Shots, their average and the questionnaire are fixed at construction. The optimal values arrive
 * later through OnSetOptimalPerformanceFittingData while the controller is subscribed. The getters
 * pass both kinds of data to the states.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.UiData;
using DataSystem;

namespace Assets.Scripts.Zenlanix.Workflow
{
    public class SignatureFitResultsWorkflowController : BaseSubStateController
    {
        private List<PerformanceShot> _shots;
        private ShortShotAverageData _averageData;
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private OptimalUiData _optimalUiData;
        private DataSystemFacade _dataSystemFacade;

        /// <summary>
        /// With this constructor, shots, average and questionnaire stay null, so
        /// GetGamerTestingShots, GetShotsAverageData and GetDataFacade return null.
        /// </summary>
        public SignatureFitResultsWorkflowController(IUiManager uiManager, CamerasController camerasController, SignatureFitState signatureFitState, DataSystemFacade dataSystemFacade) : base(uiManager, camerasController, signatureFitState, dataSystemFacade)
        {
            SetDefaultState();
        }

        public SignatureFitResultsWorkflowController(List<PerformanceShot> shots, ShortShotAverageData average, QuestionnaireDataFacade questionnaireDataFacade, IUiManager uiManager, CamerasController camerasController, SignatureFitState signatureFitState, DataSystemFacade dataSystemFacade) : base(uiManager, camerasController, signatureFitState, dataSystemFacade)
        {
            _shots = shots;
            _averageData = average;
            _questionnaireDataFacade = questionnaireDataFacade;
            // These are stored before SetDefaultState, so the getters already return them when the
            // default state is set.
            SetDefaultState();
        }

        public List<PerformanceShot> GetGamerTestingShots()
        {
            return _shots;
        }

        public ShortShotAverageData GetShotsAverageData()
        {
            return _averageData;
        }

        public QuestionnaireDataFacade GetDataFacade()
        {
            return _questionnaireDataFacade;
        }

        /// <summary>
        /// Null until an OnSetOptimalPerformanceFittingData event arrives; each later event
        /// replaces the previous value.
        /// </summary>
        public OptimalUiData GetOptimals()
        {
            return _optimalUiData;
        }

        protected override void InitStates()
        {
            _states.AddRange(new List<Type>()
            {
                typeof(OptimalState),
                typeof(SummaryState),
            });
        }

        protected override void Subscribe()
        {
            base.Subscribe();
            // Unsubscribe fetches the same event object and removes the same method group, so the
            // two calls undo each other. Calling Subscribe twice without Unsubscribe registers
            // SetOptimalData twice.
            OnSetOptimalPerformanceFittingData optimalData = EventManager.Instance.GetEvent<OnSetOptimalPerformanceFittingData>();
            optimalData.objectEvent += SetOptimalData;
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();
            OnSetOptimalPerformanceFittingData optimalData = EventManager.Instance.GetEvent<OnSetOptimalPerformanceFittingData>();
            optimalData.objectEvent -= SetOptimalData;
        }

        /// <summary>
        /// Casts the payload, so an object of any other type throws InvalidCastException.
        /// </summary>
        private void SetOptimalData(object optimalData)
        {
            _optimalUiData = (OptimalUiData)optimalData;
        }
    }
}
