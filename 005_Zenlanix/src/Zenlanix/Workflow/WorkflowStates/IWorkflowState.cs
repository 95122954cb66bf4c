/*
 * Workflow state contract: ActivateState receives the UI manager, cameras, licensing and data
 * facade, and DisposeState is its counterpart. It also reports whether shots may be hit and
 * whether it came from an active session.
 */
using Zenlanix.CameraManagment;
using Zenlanix.PLM.Subscription;
using DataSystem;
using Zenlanix.UiManagment;

namespace Zenlanix.Workflow.WorkflowStates
{
    public interface IWorkflowState 
    {
        bool AllowHittingShots { get; }
        bool IsFromActiveSession { get; set; }
        void ActivateState(IUiManager uiManager, CamerasController camerasController, LicensingController licensingController, DataSystemFacade dataSystemFacade);
        void DisposeState();
    }
}
