/*
 * Drives the chase-camera toggle in the session right menu. A click flips the model's IsActive,
 * and changing the camera type hides the button outside the down-the-line view. During
 * SignatureFitState the activate-chase event forces the button off. The model's stateCache records
 * whether chase was on when leaving down-the-line so that it can be selected again on return.
 */
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.EventSystem;
using UnityEngine;

namespace Zenlanix.Components.SessionRightMenu
{
    public class ChaseCamToggleButtonController : RightMenuButtonControllerBase
    {

        public void Start()
        {
            EventManager.Instance.GetEvent<OnActivateChaseForMainScreen>().boolEvent += CheckForEnabledState;
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnActivateChaseForMainScreen>().boolEvent -= CheckForEnabledState;
        }

        /// <summary>
        /// The isActive argument is ignored. Outside SignatureFitState this does nothing.
        /// </summary>
        public void CheckForEnabledState(bool isActive)
        {
            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
            {
                _model.IsActive = false;
                UpdateViewToState(false, false);
            }
        }

        protected override void SetViewToType()
        {
            _label.text = _model.Label;
        }

        protected override void OnRightMenuMinimized()
        {
            
        }

        protected override void OnRightMenuMaximized()
        {
        }

        /// <summary>
        /// IsActive is assigned after each handler call, so the value set here is final whatever
        /// the handler did. Returning restores chase only when the cache is true and chase is
        /// currently off.
        /// </summary>
        protected override void OnCameraTypeChange(bool isDownTheLineView)
        {
            if (isDownTheLineView)
            {
                if (_model.stateCache && !_model.IsActive)
                {
                    _buttonActionHandler.OnButtonSelected(this);
                    _model.IsActive = _model.stateCache;
                }
            }
            else
            {
                //save the last state of the chase cam before DLA got switched to group
                if (_model.IsActive)
                {
                    _model.stateCache = _model.IsActive;
                    _buttonActionHandler.OnButtonSelected(this);
                    _model.IsActive = false;
                }
                else
                {
                    _model.stateCache = false;
                }
            }
            gameObject.SetActive(isDownTheLineView);
        }

        /// <summary>
        /// Ignores selections of other buttons.
        /// </summary>
        protected override void OnButtonSelected(RightMenuButtonControllerBase button)
        {
            if (button != this) return;

            _model.IsActive = !_model.IsActive;
            UpdateViewToState(false, _model.IsActive);
        }
    }
}
