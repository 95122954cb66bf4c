/*
 * Controls the right-menu toggle for target mode and the edit button attached to it. A click flips
 * the active state and shows or hides the edit button. When turning on, the click also opens the
 * target mode menu page through the UI manager, filled from current target data if a target mode
 * manager exists. The active state is also driven from outside: a selected shot group with
 * positive radius and minimum distance activates it, and the global target-mode-stop event
 * deactivates it. Each repaint colors the edit icon and bar first, then defers to the base class.
 */
using Zenlanix.Components.TargetPractice;
using Zenlanix.EventSystem;
using Zenlanix.Global.Settings;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class TargetModeToggleButtonController : RightMenuButtonControllerBase
    {
        [SerializeField] private Button _editButton;
        [SerializeField] private Image _editIcon;
        [SerializeField] private Image _editVertBar;
        [SerializeField] private GameObject _editButtonContainer;
        
        /// <summary>
        /// Lower bound for the minimum distance passed to the edit page; stored values below it are
        /// raised to it.
        /// </summary>
        private const float RandomTargetModeDefaultMinimumValue = 50;
        
        private IUiManager _uiManager;
        private ITargetModeToggleActionHandler _actionHandler;
        private bool _isSelected;

        [Inject]
        void Inject(InjectionCoordinator injectionCoordinator,
            ITargetModeToggleActionHandler actionHandler,
            DataSystem.ITargetModeDataSource targetModeDataSource)
        {
            _actionHandler = actionHandler;
            // The UI manager is delivered through the Injection callback rather than as a
            // parameter of this method.
            injectionCoordinator.Inject<IUiManager>(Injection);
            targetModeDataSource.OnSetActiveTargetModeGroupObservable.Subscribe(OnSetTargetModeShotGroupAsSelected)
                .AddTo(this);
        }

        private void Injection(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Awake()
        {
            // The edit button starts hidden and appears only while target mode is active.
            _editButtonContainer.gameObject.SetActive(false);
            _editButton.OnClickAsObservable().Subscribe(_ => OnEditButtonSelected())
                .AddTo(this);
            // EventManager is a shared singleton, so OnDestroy must remove this handler or the
            // event keeps referencing the destroyed component.
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent += OnTargetModeStop;
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent -= OnTargetModeStop;
        }

        private void OnTargetModeStop(bool value)
        {
            _model.IsActive = false;
            _editButtonContainer.gameObject.SetActive(false);

            UpdateViewToState(false, false);
        }

        private void OnSetTargetModeShotGroupAsSelected(ShotGroup shotGroup)
        {
            // A null group leaves the current state unchanged.
            if (shotGroup != null)
            {
                // Both values must be positive. For example, radius 10 with minimum distance 0
                // leaves the toggle inactive and the edit button hidden.
                var setActive = shotGroup.TargetModeRadius > 0 &&
                                shotGroup.TargetMinDistance > 0;
                _model.IsActive = setActive;
                _editButtonContainer.gameObject.SetActive(setActive);
                // The same flag drives both the highlight and the active painting.
                UpdateViewToState(setActive, setActive);
            }
        }
        
        protected override void SetViewToType()
        {
         
            _label.text = _model.Label;
        }

        private void OnEditButtonSelected()
        {
            var uiPage = _uiManager.CreatePage<TargetModeMenuPage>();

            var targetModeManager = ServiceLocator.Instance.TargetModeManager;
            
            // Without a target mode manager, the page opens with no preset data and edit mode is
            // not set.
            if (targetModeManager != null)
            {
                targetModeManager.SetEditMode(true);
                // MinDistance is clamped up to RandomTargetModeDefaultMinimumValue: a stored 30
                // becomes 50, while 80 passes through unchanged.
                uiPage.SetActive(true, new TargetModeUiData
                {
                    IsCarryMode = targetModeManager.TargetData.isCarryMode,
                    Distance = targetModeManager.TargetData.targetDistance,
                    Radius = targetModeManager.TargetData.targetRadius,
                    IsStaticMode = targetModeManager.TargetData.isStaticMode,
                    MinDistance = targetModeManager.TargetData.minimumTargetDistance < RandomTargetModeDefaultMinimumValue ? RandomTargetModeDefaultMinimumValue : targetModeManager.TargetData.minimumTargetDistance
                });
            }
            else
            {
                uiPage.SetActive(true);
            }
            // The action handler is notified in both branches, after the page is shown.
            _actionHandler.OnEditSelected();
        }
        
        protected override void OnRightMenuMinimized() {}

        protected override void OnRightMenuMaximized() {}

        protected override void OnButtonSelected(RightMenuButtonControllerBase button)
        {
            // The base reports selections of any right-menu button; only a selection of this one
            // toggles it.
            if (button != this)
            {
                return;
            }

            ToggleOnButtonSelected();
        }

        private void ToggleOnButtonSelected()
        {
            // Turning on opens the edit page immediately, while turning off only hides the edit
            // button.
            _model.IsActive = !_model.IsActive;
            _editButtonContainer.gameObject.SetActive(_model.IsActive);

            if (_model.IsActive)
            {
                OnEditButtonSelected();
            }

            UpdateViewToState(false, _model.IsActive);
        }

        protected override void UpdateViewToState(bool isHighlighted, bool setActive)
        {
            SetEditButtonState(isHighlighted, setActive);
            base.UpdateViewToState(isHighlighted, setActive);
        }

        private void SetEditButtonState(bool isHighlighted, bool isActive)
        {
            // Only the active state recolors the edit icon and bar; when inactive, they keep
            // whatever colors they last had.
            if (isActive)
            {
                if (_editIcon != null)
                    _editIcon.color = _colorSettings.ActiveIcon;
                if (_editVertBar != null)
                    _editVertBar.color = _colorSettings.ActiveIcon;
            }
        }
    }
}
