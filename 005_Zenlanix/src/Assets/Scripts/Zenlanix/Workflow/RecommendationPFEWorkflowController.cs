/*
 * Sub-state controller for club recommendation and testing that registers ClubRecommendationState,
 * ClubSelectionState, RecommendedClubTestingState and ResultsAfterTestingClubsState. Club data,
 * questionnaire and shots come in through the constructor. The getters return the stored
 * references rather than copies, so changes made through a returned list are seen by every later
 * caller.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.CameraManagment;
using Zenlanix.UiManagment;
using DataSystem;

namespace Assets.Scripts.Zenlanix.Workflow
{
    public class RecommendationPFEWorkflowController : BaseSubStateController
    {
        private List<ClubTestingModel> _clubsData;
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private List<PerformanceShot> _shots;

        public RecommendationPFEWorkflowController(List<ClubTestingModel> clubsData,
            QuestionnaireDataFacade questionnaireDataFacade, List<PerformanceShot> shots, IUiManager uiManager,
            CamerasController camerasController, SignatureFitState signatureFitState, DataSystemFacade dataSystemFacade) : base(uiManager, camerasController, signatureFitState,
            dataSystemFacade)
        {
            _shots = shots;
            _questionnaireDataFacade = questionnaireDataFacade;
            _clubsData = clubsData;
            // The fields are assigned before SetDefaultState, so the getters already return them
            // when the default state is set.
            SetDefaultState();
        }

        public List<ClubTestingModel> GetClubTestingModelsShots()
        {
            return _clubsData;
        }

        /// <summary>
        /// Replaces the stored list reference instead of merging, so GetClubTestingModelsShots no
        /// longer returns the previous list.
        /// </summary>
        public void SetClubTestingModelData(List<ClubTestingModel> clubData)
        {
            _clubsData = clubData;
        }

        public QuestionnaireDataFacade GetQuestionnaire()
        {
            return _questionnaireDataFacade;
        }

        public List<PerformanceShot> GetShots()
        {
            return _shots;
        }

        protected override void InitStates()
        {
            _states.AddRange(new List<Type>
            {
                typeof(ClubRecommendationState),
                typeof(ClubSelectionState),
                typeof(RecommendedClubTestingState),
                typeof(ResultsAfterTestingClubsState)
            });
        }

        /// <summary>
        /// Adds no subscriptions of its own; only the base class events are hooked.
        /// </summary>
        protected override void Subscribe()
        {
            base.Subscribe();
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();
        }

        private void SetGamerTestingData(List<ClubTestingModel> clubsWithShots)
        {
            _clubsData = clubsWithShots;
        }
    }
}
