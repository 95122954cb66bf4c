/*
 * Thirteenth step in the controller's list, showing the PerformanceFitShotShapeDesired panel on
 * the performance-fitting page with the questionnaire data handed over by SetData.
 */
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.PerformanceFitting;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;

namespace Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow
{
    public class DesiredShotShapeSelectionState : BaseSubWorkflowState
    {
        public DesiredShotShapeSelectionState(WorkflowStates.BaseSubStateController baseSubStateController, IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade) : base(baseSubStateController, uiManager, camerasController, dataSystemFacade)
        {
        }

        public override void SetUiData(IUiData data)
        {
            // Sends data straight to the page event. Nothing here checks it, so a null descriptor
            // still raises the event.
            EventManager.Instance.GetEvent<OnShowPageEvent>().ShowPage<PerformanceFittingPage>(data);
        }

        protected override void InitData()
        {
            // GetUiPanel looks up a Resources prefab by this type's name, so a prefab named
            // PerformanceFitShotShapeDesired is what gets loaded.
            _pageType = typeof(PerformanceFitShotShapeDesired);
        }

        protected override void InitUiData()
        {
            _uiData = new QuestionnaireUiData()
            {
                ClassType = _pageType,
                PrefabName = _pageType.Name,
                Data = _data,
            };
        }
    }
}
