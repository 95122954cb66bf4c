/*
 * Steps through an ordered list of sub-workflow state types, keeping one live state instance that
 * is built by reflection and replaced on each switch after the old one is disposed. Navigation
 * comes from direct calls or from three global events hooked up in the constructor. Moving past
 * the last type disposes the state and runs FinishFlow. Moving before the first type disposes it
 * and runs CancelFlow, which returns the app to its menu. Subclasses set the order by overriding
 * InitStates, and Dispose or SetControllerAsUnsubscribed detaches the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;

namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public class BaseSubStateController : ISubWorkflowController, IDisposable
    {
        /// <summary>
        /// Holds types, not instances, and their order defines next and previous. Each type needs a
        /// constructor taking (controller, IUiManager, CamerasController, DataSystemFacade) so that
        /// CreateStateEntity can build it.
        /// </summary>
        protected List<Type> _states;
        protected ISubWorkflowState _currentState;
        protected IUiManager _uiManager;
        protected CamerasController _camerasController;
        protected SignatureFitState _signatureFitState;
        protected DataSystem.DataSystemFacade _dataSystemFacadeForStates;

        public BaseSubStateController(IUiManager uiManager, CamerasController camerasController, SignatureFitState signatureFitState, DataSystem.DataSystemFacade dataSystemFacade)
        {
            _signatureFitState = signatureFitState;
            _states = new List<Type>();
            _uiManager = uiManager;
            _camerasController = camerasController;

            // Subclasses fill _states here. _dataSystemFacadeForStates is assigned only after this call, so any state
            // built inside InitStates or from a Subscribe handler gets a null data facade.
            InitStates();
            Subscribe();
            _dataSystemFacadeForStates = dataSystemFacade;
        }

        public virtual void SetDefaultState()
        {
            // Starts at the first registered type, so InitStates must have filled _states before
            // this is called.
            SwitchState(_states.FirstOrDefault());
        }

        public void SetNextState()
        {
            // The index is looked up from the runtime type of the live state, so a state must be
            // active first. For example, with three types and the current one at index 2, 3 > 3 is
            // false and the flow finishes.
            int index = GetStateIndex(_currentState);

            if (_states.Count > index + 1)
            {
                SwitchState(_states[index + 1]);
                return;
            }

            // There is nothing to switch to past the last type, so the state is disposed before
            // the FinishFlow hook runs.
            DisposeState(_currentState);
            FinishFlow();
        }

        public void SetPreviousState()
        {
            int index = GetStateIndex(_currentState);

            // At index 0 this gives -1, so leaving the first state cancels the whole flow.
            if (index - 1 >= 0)
            {
                SwitchState(_states[index - 1]);
                return;
            }

            DisposeState(_currentState);
            CancelFlow();
        }

        public bool CheckState<T>()
        {
            // The types are compared exactly, so a subclass of T does not count as T.
            return _currentState.GetType() == typeof(T);
        }

        public bool CheckStateExists(Type type)
        {
            return _states.Contains(type);
        }

        public void SetState<T>()
        {
            // Only registered types may be entered, and any other type raises
            // InvalidCastException.
            if (_states.Contains(typeof(T)))
                SwitchState<T>();
            else
                throw new InvalidCastException("Incorrect state. The state should exist in _states");
        }

        public void SetState(Type type)
        {
            if (_states.Contains(type))
                SwitchState(type);
            else
                throw new InvalidCastException("Incorrect state. The state should exist in _states");
        }

        public virtual void CancelFlow()
        {
            // Cancelling shows the main menu page and moves the app-level workflow back to
            // AppMenuState.
            EventManager.Instance.GetEvent<OnShowPageEvent>().ShowPage<MainMenuPage>(null);
            ServiceLocator.Instance.AppWorkflowManager.SetState<AppMenuState>();
        }

        public virtual void FinishFlow() { }

        public virtual void Dispose()
        {
            _states = null;

            // Handlers are removed before the live state is disposed, so event-driven navigation
            // stops reaching this controller during teardown.
            Unsubscribe();

            if (_currentState != null)
            {
                DisposeState(_currentState);
                _currentState = null;
            }
        }

        public IUiData GetUiData()
        {
            return _currentState.GetUiData();
        }

        public void SetControllerAsUnsubscribed()
        {
            Unsubscribe();
        }

        public SignatureFitState GetSignatureFitState()
        {
            return _signatureFitState;
        }

        protected virtual void InitStates()
        {
        }

        protected virtual void Subscribe()
        {
            EventManager.Instance.GetEvent<OnMoveToNextSubworkflowState>().simpleEvent += SetNextState;
            EventManager.Instance.GetEvent<OnMoveToPreviousSubworkflowState>().simpleEvent += SetPreviousState;
            // The target event passes a Type to SetState(Type), which throws for unregistered
            // types.
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>().typeEvent += SetState;
        }

        protected virtual void Unsubscribe()
        {
            EventManager.Instance.GetEvent<OnMoveToNextSubworkflowState>().simpleEvent -= SetNextState;
            EventManager.Instance.GetEvent<OnMoveToPreviousSubworkflowState>().simpleEvent -= SetPreviousState;
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>().typeEvent -= SetState;
        }

        protected void DisposeState(ISubWorkflowState state)
        {
            (state as IDisposable)?.Dispose();
        }

        protected virtual void SwitchState<T>()
        {
            // The outgoing state is cleaned up before the incoming state's constructor runs.
            DisposeState(_currentState);
            _currentState = CreateStateEntity(typeof(T));
            ActivateState(_currentState);
        }

        protected virtual void SwitchState(Type type)
        {
            DisposeState(_currentState);
            _currentState = CreateStateEntity(type);
            ActivateState(_currentState);
        }

        protected void ActivateState()
        {
            _currentState.ActivateState();
        }

        protected void ActivateState(ISubWorkflowState state)
        {
            state.ActivateState();
        }

        protected ISubWorkflowState CreateStateEntity(Type stateType)
        {
            // Activator selects the constructor that matches these four arguments, and a type
            // without one fails here at runtime. Passing this lets a state call back into the
            // controller.
            return (ISubWorkflowState)Activator.CreateInstance(stateType, this, _uiManager, _camerasController, _dataSystemFacadeForStates);
        }

        private int GetStateIndex(ISubWorkflowState state)
        {
            // IndexOf returns -1 when the runtime type is not in _states.
            return _states.IndexOf(state.GetType());
        }
    }
}
