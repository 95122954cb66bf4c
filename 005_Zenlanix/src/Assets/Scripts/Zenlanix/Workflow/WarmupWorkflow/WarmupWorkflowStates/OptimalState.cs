/*
 * Shows the potential page for the averaged shot in the signature fit results workflow. It hides
 * the bottom data tiles and minimizes the side bar. It then fetches the average and questionnaire
 * data from the results controller and locks the second display's camera.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{
    public class OptimalState : BaseSubWorkflowState
    {
        #region ATRIBUTES
        private ShortShotAverageData _averageData;
        private QuestionnaireDataFacade _questionnaireDataFacade;
        #endregion

        public OptimalState(
            BaseSubStateController baseSubStateController,
            IUiManager uiManager, 
            CamerasController camerasController,
            DataSystem.DataSystemFacade dataSystemFacade) 
            : base(baseSubStateController, uiManager, camerasController, dataSystemFacade)
        { }

        public override void SetUiData(IUiData data)
        {
            _baseSubStateController.GetSignatureFitState().HideBottomDataTiles();
            EventManager.Instance.Invoke<MinimizeSideBarEvent>();

            // An `as` cast, so `resultsController` is null when the controller is of another type.
            SignatureFitResultsWorkflowController resultsController = _baseSubStateController as SignatureFitResultsWorkflowController;
            _averageData = resultsController.GetShotsAverageData();
            _questionnaireDataFacade = resultsController.GetDataFacade();

            // The facade is attached to the average before `PotentialPage` receives it, so the
            // page gets both in one object.
            _averageData.questionnaireDataFacade = _questionnaireDataFacade;

            _uiManager.CreatePage<PotentialPage>().SetActive(true, _averageData);

            EventManager.Instance.InvokeBool<LockCameraForSecondDisplayEvent>(true);
        }
    }
}
