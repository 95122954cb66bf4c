/*
 * Workflow state for a running session, in which hitting shots is allowed. ActivateState stores
 * the data facade and signals that the workflow is not in history mode. Unless a session is
 * already held, it then looks up the active session from the facade.
 */
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.Workflow.WorkflowStates;
using MathNet.Numerics.LinearAlgebra;

namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public class ActiveSessionState : BaseAppState
    {
        private PerformanceSession internalSession;
        private bool _isFromActiveSession;
        private DataSystemFacade _dataSystemFacade;

        public override bool AllowHittingShots => true;

        public override bool IsFromActiveSession
        {
            get => _isFromActiveSession;
            set => _isFromActiveSession = value;
        }

        public ActiveSessionState()
        {
            _isFromActiveSession = true;
            if(ServiceLocator.Instance != null && _dataSystemFacade != null)
            {
                internalSession = _dataSystemFacade.GetActiveSession();
            }
        }

        /// <summary>
        /// This constructor leaves IsFromActiveSession false, while the parameterless one sets it
        /// true.
        /// </summary>
        public ActiveSessionState(PerformanceSession session)
        {
            internalSession = session;
        }

        public override void ActivateState(IUiManager uiManager,
            CamerasController camerasController, LicensingController licensingController, DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
            EventManager.Instance.InvokeBool<OnSetWorkflowOfHistoryState>(false);
            // A session already held, from the constructor or an earlier activation, is kept and
            // not refreshed.
            if (internalSession != null)
            {
                return;
            }

            var session = _dataSystemFacade.GetActiveSession();
            // If the facade has no active session, the field stays null and the next activation
            // tries again.
            if (session != null)
            {
                internalSession = session;
            }
        }

        public override void DisposeState()
        {

        }
    }
}
