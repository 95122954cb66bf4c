/*
 * Shows the club selection page for the recommendation workflow, filled with the club testing
 * models the controller holds when the step is entered. Entering first hides the default layout
 * UI, minimizes the sidebar and removes the view-change buttons panel. The page is disposed and
 * destroyed when the state unsubscribes.
 */
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.UiManagment;
using Assets.Scripts.Zenlanix.UiManagment.Pages;
using Assets.Scripts.Zenlanix.UiManagment.Panels;
using Assets.Scripts.Zenlanix.UiManagment.UiData;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Data.PerformanceFitting;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{
    public class ClubSelectionState : BaseSubWorkflowState
    {
        private List<ClubTestingModel> _clubs;
        private RecommendationPFEWorkflowController _recommendationPFEWorkflowController;
        private ClubSelectionPage _clubSelectionPage;
        
        public ClubSelectionState(IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade) : base(uiManager, camerasController, dataSystemFacade)
        {
            Init();
        }

        public ClubSelectionState(BaseSubStateController baseSubStateController, IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade) : base(baseSubStateController, uiManager, camerasController, dataSystemFacade)
        {
            // The cast requires a RecommendationPFEWorkflowController, and it must be set before
            // Init reads the club list from it.
            _recommendationPFEWorkflowController = (RecommendationPFEWorkflowController) baseSubStateController;
            Init();
        }
        
        public override void SetUiData(IUiData data)
        {
            EventManager.Instance.InvokeBool<OnShowHideDefaultLayoutUI>(false);
            EventManager.Instance.Invoke<MinimizeSideBarEvent>();
            _uiManager.DestroyPage<PerformanceFittingViewChangeButtonsPanel>();
            _clubSelectionPage = _uiManager.CreatePage<ClubSelectionPage>();
            // The list is read from the controller again here, not from _clubs, so it reflects the
            // controller when the step is shown.
            _clubSelectionPage.SetActive(true, new PerformanceFittingClubUiData
            {
                clubForTestingData = _recommendationPFEWorkflowController.GetClubTestingModelsShots()
            });
        }

        protected override void InitData()
        {

        }

        protected override void Subscribe()
        {
            base.Subscribe();
        }

        protected override void Unsubscribe()
        {
            // Base cleanup runs first; then the page is disposed before it is destroyed.
            // _clubSelectionPage must already have been created by SetUiData.
            base.Unsubscribe();
            _clubSelectionPage.Dispose();
            _uiManager.DestroyPage<ClubSelectionPage>();
        }

        void Init()
        {
            _clubs = _recommendationPFEWorkflowController.GetClubTestingModelsShots();
        }
    }
}
