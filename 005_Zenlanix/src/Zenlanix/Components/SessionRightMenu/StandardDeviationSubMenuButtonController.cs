/*
 * Drives one deviation-percentage button in the session right-menu submenu. It labels itself 25%,
 * 50% or 75% from its button type, mirrors its active state to and from a shared data source, and
 * forwards clicks to an action handler. Selection is broadcast through the data source, so every
 * instance reacts to each click and only the clicked one stays active. Clicks and select-by-type
 * requests both end in OnButtonSelected. That method records an analytics event, forces the parent
 * dropdown toggle off when this button is active, and then notifies the action handler. Colors
 * come from the base class once color settings have arrived.
 */
using System;
using SegmentAnalytics;
using UniRx;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class StandardDeviationSubMenuButtonController : SubMenuControllerBase
    {
        /// <summary>
        /// Dropdown toggle that holds this submenu; it is forced off whenever a selection leaves
        /// this button active.
        /// </summary>
        [SerializeField] private RightMenuButtonDropdownToggleController _toggleController;

        private IStandardDeviationSubMenuButtonActionHandler _actionHandler;
        private IStandardDeviationSubMenuButtonDataSource _dataSource;

        private const string Percent25 = "25%";
        private const string Percent50 = "50%";
        private const string Percent75 = "75%";
        private AnalyticsCoordinator _analyticsCoordinator;

        [Inject]
        void Inject(IStandardDeviationSubMenuButtonActionHandler actionHandler,
                    IStandardDeviationSubMenuButtonDataSource dataSource)
        {
            _actionHandler = actionHandler;
            _dataSource = dataSource;
           
            // AddTo ties each subscription to this component's lifetime, so all three end when it
            // is destroyed.
            _dataSource.OnSubMenuSelectedObservable.Subscribe(OnSubMenuSelected).AddTo(this);
            _dataSource.OnStandardDeviationSubMenuSelectedByTypeObservable.Subscribe(OnSelectByType).AddTo(this);
            _dataSource.OnMenuEnabledObservable.Subscribe(_ => OnMenuEnabled()).AddTo(this);
        }
        

        [Inject]
        void Injection(AnalyticsCoordinator analyticsCoordinator)
        {
            _analyticsCoordinator = analyticsCoordinator;
        }
      
        private void OnMenuEnabled()
        {
            // Take(1) reads the stored state once per enable instead of tracking later changes;
            // HighlightButton then repaints using that state.
            _dataSource.GetActiveStateForButtonType(_buttonType).Take(1).Subscribe(isActive =>
            {
                _model.IsActive = isActive;
                SetViewToType();
                HighlightButton(isActive);
            });
        }

        public void HighlightButton(bool highlight)
        {
            _model.IsActive = highlight;
            UpdateViewToState(highlight);
        }

        private void OnSubMenuSelected(StandardDeviationSubMenuButtonController button)
        {
            // Every instance receives each broadcast. Only the clicked button becomes active, and
            // only if it was inactive, so a second click switches it off; all other instances
            // become inactive.
            _model.IsActive = button == this && !IsActive;

            // Stores the result in the data source, which OnMenuEnabled reads back by button type.
            _dataSource.SetActiveStateForButtonType(_model);
            UpdateViewToState(false);
        }

        private void OnSelectByType(MenuButtonType buttonType)
        {
            if (_model.ButtonType == buttonType)
            {
                _model.IsActive = true;
                OnSubMenuSelected(this);
                OnButtonSelected();
            }
        }

        protected override void SetViewToType()
        {
            switch (_model.ButtonType)
            {
                case MenuButtonType.Deviation25:
                    _label.text = Percent25;
                    break;
                case MenuButtonType.Deviation50:
                    _label.text = Percent50;
                    break;
                case MenuButtonType.Deviation75:
                    _label.text = Percent75;
                    break;
                default:
                    _label.text = string.Empty;
                    break;
            }
        }

        private void HandleDeviationAnalytics(MenuButtonType type)
        {
            // Only the three deviation types are tracked. This guard also means the switch
            // expression below, which has no default arm, only sees values it matches.
            if (type == MenuButtonType.Deviation25 || type == MenuButtonType.Deviation50 ||
                type == MenuButtonType.Deviation75)
            {
                var percent = type switch
                {
                    MenuButtonType.Deviation25 => SessionRightMenuDataAggregator.Deviation25,
                    MenuButtonType.Deviation50 => SessionRightMenuDataAggregator.Deviation50,
                    MenuButtonType.Deviation75 => SessionRightMenuDataAggregator.Deviation75
                };

                _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Deviation Enabled - Pro",
                    new AnalyticsTrackDeviationEnabledData
                        { std_deviation_percent = percent });
            }
        }

        protected override void OnButtonSelected()
        {
            HandleDeviationAnalytics(_model.ButtonType);

            // Uses the state already set by the broadcast or by OnSelectByType, before the handler
            // is notified.
            if (_model.IsActive)
                _toggleController.ForceTurnOff();

            _actionHandler.OnSubMenuSelected(this);
        }

        protected override void OnButtonEnter()
        {
            UpdateViewToState(true);
        }

        protected override void OnButtonExit()
        {
            UpdateViewToState(false);
        }
    }
}
