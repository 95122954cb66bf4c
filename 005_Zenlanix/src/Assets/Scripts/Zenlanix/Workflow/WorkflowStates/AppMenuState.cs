/*
 * Menu state in which hitting shots is not allowed; IsFromActiveSession starts true and can be
 * set, and activating or disposing the state does nothing.
 */
using Zenlanix.CameraManagment;
using Zenlanix.UiManagment;
using Zenlanix.Workflow.WorkflowStates;
using DataSystem;

namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public class AppMenuState : BaseAppState
    {
        public override bool AllowHittingShots => false;

        public override bool IsFromActiveSession { get; set; } = true;

        public override void ActivateState(IUiManager uiManager, CamerasController camerasController, LicensingController licensingController, DataSystemFacade dataSystemFacade)
        {
            
        }

        public override void DisposeState()
        {

        }
    }
}
