/*
 * Default IWorkflowState whose ActivateState and DisposeState do nothing and whose two flags are
 * settable auto-properties that start false; subclasses override only what they need.
 */
using Zenlanix.CameraManagment;
using Zenlanix.UiManagment;
using Zenlanix.Workflow.WorkflowStates;
using DataSystem;

namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public class BaseAppState : IWorkflowState
    {
        public virtual bool AllowHittingShots { get; set; }

        public virtual bool IsFromActiveSession { get; set; }

        public virtual void ActivateState(IUiManager uiManager, CamerasController camerasController, LicensingController licensingController, DataSystemFacade dataSystemFacade)
        {
             
        }

        public virtual void DisposeState()
        {
            
        }
    }
}
