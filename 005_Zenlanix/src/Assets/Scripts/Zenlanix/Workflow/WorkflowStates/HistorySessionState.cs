/*
 * Holds an app-level state for a history session in which AllowHittingShots simply mirrors the
 * settable IsFromActiveSession flag. Activation ignores every manager and facade passed to it and
 * only raises OnSetWorkflowOfHistoryState with true, and disposal does nothing.
 */
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;

namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public class HistorySessionState : BaseAppState
    {
        private bool _isFromActiveSession;

        public override bool IsFromActiveSession
        {
            get { return _isFromActiveSession; }
            set { _isFromActiveSession = value; }
        }

        public override bool AllowHittingShots => IsFromActiveSession;

        public HistorySessionState()
        {

        }

        public override void ActivateState(IUiManager uiManager, CamerasController camerasController, LicensingController licensingController, DataSystem.DataSystemFacade dataSystemFacade)
        {
            EventManager.Instance.InvokeBool<OnSetWorkflowOfHistoryState>(true);
        }

        public override void DisposeState()
        {

        }
    }
}
