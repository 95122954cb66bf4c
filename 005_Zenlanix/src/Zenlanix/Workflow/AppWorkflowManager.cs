/*
 * Keeps exactly one active workflow state and switches it on request, either by a direct SetState
 * call or through the OnSetAppState event. Each switch disposes the old state, creates the new one
 * through the factory, activates it with the UI, camera, licensing and data services, then
 * publishes whether ball launches are allowed. The IsFromActiveSession flag is kept in step
 * between the manager and the current state.
 */
using System;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.UiManagment;
using Zenlanix.Workflow.WorkflowStates;
using DataSystem;

namespace Zenlanix.Workflow
{
    public class AppWorkflowManager : IDisposable
    {
        private IWorkflowState currentState;

        private bool _isFromActiveSession = false;

        public bool IsFromActiveSession { 
            get { 
                
                return _isFromActiveSession;
            } 
            // Setting the flag also pushes it to the current state, so callers need not reach the
            // state directly.
            set {
                _isFromActiveSession = value;

                if (currentState != null)
                {
                    currentState.IsFromActiveSession = _isFromActiveSession;
                }
            }
        }

        private IUiManager _uiManager;
        private CamerasController _camerasController;
        private LicensingController _licensingController;
        private AppStateFactory _appStateFactory;
        private DataSystemFacade _dataSystemFacade;
        private IGenericSessionDataSource _sessionDataSource;

        public WorkflowShotProcessor shotProcessor {get; private set; }

        public AppWorkflowManager(IUiManager uiManager, 
                                  CamerasController camerasController,
                                  LicensingController licensingController,
                                  AppStateFactory appStateFactory,
                                  IGenericSessionDataSource sessionDataSource,
                                  DataSystemFacade dataSystemFacade)
        {
            _appStateFactory = appStateFactory;
            _uiManager = uiManager;
            _camerasController = camerasController;
            _licensingController = licensingController;
            _dataSystemFacade = dataSystemFacade;
            _sessionDataSource = sessionDataSource;

            // Created before the first state is set, so it exists by the time the menu state
            // activates.
            shotProcessor = new WorkflowShotProcessor(_sessionDataSource);

            // Starts in the menu state; the event subscription below comes after this, so the
            // initial switch is never triggered by an event.
            SetState<AppMenuState>();

            EventManager.Instance.GetEvent<OnSetAppState>().applicationStateEvent += SetStateByType;
        }

        public void SetState<T>() => SetState(typeof(T));

        public void SetState(Type type)
        {
            // The old state is disposed before its replacement is created or activated.
            currentState?.DisposeState();

            currentState = _appStateFactory.Create(type);
            currentState?.ActivateState(_uiManager, _camerasController, _licensingController, _dataSystemFacade);

            // Copies the new state's own flag back into the manager, overwriting any value set
            // earlier.
            IsFromActiveSession = currentState.IsFromActiveSession;
            // Lets listeners enable or disable ball launching according to the new state.
            EventManager.Instance.GetEvent<OnEnableBallLaunch>().InvokeBool(currentState.AllowHittingShots);
        }

        private void SetStateByType(Type stateType) => SetState(stateType);

        public IWorkflowState GetState() => currentState;
        /// <summary>
        /// Matches the exact type only; a state derived from T returns false.
        /// </summary>
        public bool CheckState<T>() => currentState?.GetType() == typeof(T);

        public bool CheckStateLoadingType() => currentState.IsFromActiveSession;

        public void Dispose()
        {
            // Unsubscribes the handler added in the constructor; after this, state-change events
            // no longer reach the manager.
            EventManager.Instance.GetEvent<OnSetAppState>().applicationStateEvent -= SetStateByType;
        }
    }
}
