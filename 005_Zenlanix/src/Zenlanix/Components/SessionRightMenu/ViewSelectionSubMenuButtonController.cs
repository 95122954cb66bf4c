/*
 * Drives one camera-view button in the view selection submenu. It shows the model's label and an
 * icon chosen by button type, follows the active state published by a data source, and reports
 * clicks to an action handler. Selection is broadcast through the data source, so each instance
 * reacts to every click and only the clicked button stays active. A click on an already active
 * button is ignored unless switching off is allowed. Changes to the four main camera views are
 * sent to analytics.
 */
using System;
using SegmentAnalytics;
using UniRx;
using UnityEngine;
using Zenject;
using System.Text.RegularExpressions;

namespace Zenlanix.Components.SessionRightMenu
{
    public class ViewSelectionSubMenuButtonController : SubMenuControllerBase
    {
        [Header("Icons")]
        [SerializeField] private Sprite _downTheLineSprite;
        [SerializeField] private Sprite _ThreeQuarterViewSprite;
        [SerializeField] private Sprite _sideViewSprite;
        [SerializeField] private Sprite _topDownSprite;

        /// <summary>
        /// When false, clicking the active button does nothing, so a view cannot be turned off by
        /// clicking it again.
        /// </summary>
        [SerializeField] private bool _allowSwitchOff;
        private IViewSelectionSubMenuButtonActionHandler _actionHandler;
        private IViewSelectionSubMenuButtonDataSource _dataSource;
        private AnalyticsCoordinator _analyticsCoordinator;

        [Inject]
        void Inject(IViewSelectionSubMenuButtonActionHandler actionHandler,
                    IViewSelectionSubMenuButtonDataSource dataSource,
                    AnalyticsCoordinator analyticsCoordinator)
        {
            _actionHandler = actionHandler;
            _dataSource = dataSource;
            _analyticsCoordinator = analyticsCoordinator;
            _dataSource.OnSubMenuSelectedObservable.Subscribe(OnSubMenuSelected).AddTo(this);
            _dataSource.OnSubMenuSelectedByTypeObservable.Subscribe(OnSelectByType).AddTo(this);
            // Unlike a one-shot read, this subscription stays open: each later change to the
            // stored state updates the model and refreshes the label and icon, but colors are not
            // repainted here.
            _dataSource.GetActiveStateForButtonType(_buttonType).Subscribe(isActive =>
            {
                _model.IsActive = isActive;
                SetViewToType();
            }).AddTo(this);
        }

        void Start()
        {
            // Applies the starting colors for the current active state.
            UpdateViewToState(false);
        }

        private void OnSubMenuSelected(ViewSelectionSubMenuButtonController button)
        {
            // Only the clicked button becomes active, and only if it was inactive; every other
            // instance turns off.
            _model.IsActive = button == this && !IsActive;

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
            _label.text = _model.Label;

            // SideFlightView and TopFlightView share the side and top sprites, and AllFlightView
            // reuses the three-quarter sprite. Any other type keeps the sprite it already has.
            switch (_buttonType)
            {
                case MenuButtonType.DownTheLine:
                    _icon.sprite = _downTheLineSprite;
                    break;
                case MenuButtonType.ThreeQuarterView:
                    _icon.sprite = _ThreeQuarterViewSprite;
                    break;
                case MenuButtonType.SideView:
                case MenuButtonType.SideFlightView:
                    _icon.sprite = _sideViewSprite;
                    break;
                case MenuButtonType.TopDown:
                case MenuButtonType.TopFlightView:
                    _icon.sprite = _topDownSprite;
                    break;
                case MenuButtonType.AllFlightView:
                    _icon.sprite = _ThreeQuarterViewSprite;
                    break;
            }
        }

        protected override void OnButtonSelected()
        {
            // Returning here skips both the handler call and analytics.
            if (!_allowSwitchOff && _model.IsActive)
            {
                return;
            }
            
            _actionHandler.OnSubMenuSelected(this);

            // Only the four fixed camera views are tracked; the flight views are not.
            if (_buttonType == MenuButtonType.DownTheLine || _buttonType == MenuButtonType.SideView ||
                _buttonType == MenuButtonType.TopDown || _buttonType == MenuButtonType.ThreeQuarterView)
            {
                // Inserts an underscore before every capital except the first, and the result is
                // then upper-cased: DownTheLine becomes Down_The_Line and is sent as
                // DOWN_THE_LINE.
                var result = Regex.Replace(_buttonType.ToString(), "(?<!^)([A-Z])", "_$1");
                _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "View Changed - Pro",
                    new AnalyticsTrackViewChangedData
                        { view_selection = result.ToUpper() });
            }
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
