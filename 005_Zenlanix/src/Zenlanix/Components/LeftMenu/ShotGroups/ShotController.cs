/*
 * Drives one row of a shot list: the shot number, the value for the current parameter with its
 * unit, an enabled checkmark, an active highlight and a target-hit icon. SetData fetches a view
 * model from the data source and listens for its changes. Each change waits until the view model
 * reports initialized. It then either removes the row if the shot was deleted, or stores the shot
 * and redraws through UpdateView. Clicks, the toggle, right-clicks and left swipes reach the
 * action handler, either directly or through a ContextMenuClickModel emitted on
 * OnRightClickObservable.
 */
using System;
using Zenlanix.Repositories;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UnitDisplay;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;

namespace Zenlanix.Components.LeftMenu.ShotGroups
{
    public class ShotController : UITKComponentBase
    {
        [Q("ToggleButton")] private VisualElement _toggleButton;
        [Q("ShotNumber")] private Label _shotNumber;
        [Q("ShotValue")] private Label _shotValue;

        private PerformanceShot _model;
        private ShotViewModel _viewModel;

        [Q("Container")] private VisualElement _container;

        [Q("Checkmark")] private VisualElement _checkmark;

        [Q("CheckmarkOff")] private VisualElement _checkmarkOff;

        [Q("ActiveShotButton")] private VisualElement _activeShotButton;

        [Q("TargetHit")] private VisualElement _targetHitIcon;

        private IShotControllerActionHandler _actionHandler;
        private IShotControllerDataSource _sessionDataAggregator;

        /// <summary>
        /// The enabled state as last drawn by UpdateView; ToggleShotVisibility flips this cached
        /// value.
        /// </summary>
        private bool _isEnabled;

        private const string StyleNormal = "shotContainer";
        private const string StyleActive = "shotContainerActive";
        private const string StyleDisabled = "shotContainerDisabled";
        public PerformanceShot PerformanceShot => _model;

        public Action OnVisibilityChanged;

        public IObservable<ContextMenuClickModel> OnRightClickObservable => _onRightClickSubject.AsObservable();

        private Subject<ContextMenuClickModel> _onRightClickSubject = new Subject<ContextMenuClickModel>();

        /// <summary>
        /// Null until SetData has supplied a view model.
        /// </summary>
        public IObservable<bool> IsInitialized => _viewModel?.IsInitialized;

        private INormalizationSessionDataSource _normalizationSessionDataSource;

        public ShotController(VisualElement container, SessionDataAggregator sessionDataAggregator,
            IShotControllerActionHandler actionHandler,
            INormalizationSessionDataSource normalizationSessionDataSource) : base(container)
        {
            _sessionDataAggregator = sessionDataAggregator;
            _actionHandler = actionHandler;

            _toggleButton.OnClickAsObservable().Subscribe(ToggleShotVisibility).AddTo(bec);
            _activeShotButton.OnClickAsObservable().Subscribe(OnActiveShotSelected).AddTo(bec);

            // Stopping propagation keeps the right-click from also reaching handlers on ancestor
            // elements.
            _activeShotButton.OnContextClickAsObservable().Subscribe((PointerDownEvent evt) =>
            {
                evt.StopPropagation();
                var position = evt.position;
                OnContextClick(position);
            });

            _normalizationSessionDataSource = normalizationSessionDataSource;
            // The bool is ignored: any change of normalization mode re-runs OnModelUpdate with the
            // current shot, so the displayed value is rebuilt.
            _normalizationSessionDataSource.OnNormalizationModeToggleObservable.Subscribe(UpdateViewToggleHandler)
                .AddTo(bec);

            // The row stays hidden until UpdateView first draws a shot.
            Container.SetDisplay(false);
        }

        public void SetData(PerformanceShot shot)
        {
            if (shot == null)
            {
                return;
            }

            _viewModel = _sessionDataAggregator.GetShotViewModel(shot);

            _viewModel
                .OnChangeObservable.ObserveOnMainThread().Subscribe(OnModelUpdate).AddTo(bec);

            OnSwipeDirectionObservable.Subscribe(OnSwipeDirection).AddTo(bec);
            SetupSwipe(_activeShotButton);

            // Nothing is drawn here, because UpdateView returns early until OnModelUpdate has
            // stored _model.
            _viewModel.SetAsDirty();
        }

        public void UpdateView()
        {
            if (_model == null)
            {
                return;
            }

            // The value and unit come from the view data factory for the view model's current
            // parameter, so the same shot displays differently when that parameter changes.
            DataInfo dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(this.PerformanceShot, _viewModel.ShotParameter);

            _isEnabled = _viewModel.IsEnabled;

            _shotNumber.text = "#" + _model.ShotNumber;

            var value = dataInfo.DisplayValue();
            var unitStr = LanguageProcessor.GetString(dataInfo.GetUnit());

            // The unit is wrapped in a rich-text size tag. For example, value 152 with unit text U
            // gives 152 <size=60%>U</size>, drawing the unit at 60% of the label's size.
            var unit = $"<size=60%>{unitStr}</size>";
            _shotValue.text = $"{value} {unit}";

            _checkmark.SetDisplay(_isEnabled);
            _checkmarkOff.SetDisplay(!_isEnabled);

            // Enabled rows get the normal class and disabled rows the disabled class, never both;
            // the active class is set independently of these.
            _container.EnableInClassList(StyleNormal, _viewModel.IsEnabled);
            _container.EnableInClassList(StyleActive, _viewModel.IsActive);
            _container.EnableInClassList(StyleDisabled, !_viewModel.IsEnabled);

            _checkmark.EnableInClassList(StyleNormal, _viewModel.IsEnabled);
            _checkmark.EnableInClassList(StyleActive, _viewModel.IsActive);

            _checkmarkOff.EnableInClassList(StyleDisabled, !_viewModel.IsEnabled);

            _targetHitIcon.EnableInClassList(StyleNormal, _viewModel.IsEnabled);
            _targetHitIcon.EnableInClassList(StyleActive, _viewModel.IsActive);
            _targetHitIcon.EnableInClassList(StyleDisabled, !_viewModel.IsEnabled);

            // The target-hit icon shows only when the view model has a value and that value
            // reports the shot in the green.
            _targetHitIcon.SetDisplay(_viewModel.Value != null && _viewModel.Value.IsShotInGreen());

            _viewModel.Consumed();

            Container.SetDisplay(true);
        }

        public void SetShotVisibility(bool enabled)
        {
            // Writes the flag to both the view model and the shot before notifying the handler;
            // UpdateView then reloads _isEnabled from the view model.
            _viewModel.IsEnabled = enabled;
            _model.Enabled = enabled;

            _actionHandler.SetShotEnabled(_model);
            UpdateView();

            OnVisibilityChanged?.Invoke();
        }

        public bool IsVisible()
        {
            return _viewModel.IsEnabled;
        }

        private void OnContextClick(Vector2 position)
        {
            // Historical sessions get no context menu at all.
            if (_viewModel.SessionViewType == SessionViewType.Historical)
            {
                return;
            }

            // Only Delete and Club are offered; without Tags in the list, ContextMenuPCController
            // labels the club button EDIT.
            var clickModel = new ContextMenuClickModel()
            {
                Buttons = new[]
                    {ContextMenuButtons.Delete, ContextMenuButtons.Club},
                Position = position
            };

            // Only Delete and ChangeClubs lead to an action; None and every other choice are
            // ignored.
            clickModel.OnChoiceMadeObservable.Subscribe((choice) =>
            {
                if (choice == ContextMenuChoices.Delete)
                {
                    _actionHandler.DeleteShot(_model);
                }
                else if (choice == ContextMenuChoices.ChangeClubs)
                {
                    _actionHandler.EditShot(_model);
                }
            });

            _onRightClickSubject.OnNext(clickModel);
        }

        private void OnSwipeDirection(SwipeDirection swipeDirection)
        {
            switch (swipeDirection)
            {
                case SwipeDirection.Left:
                    // On a left swipe the menu opens at the button's position moved right by its
                    // resolved width; for example, x 10 and width 200 give x 210.
                    var overlayPos = _activeShotButton.Position(true);
                    overlayPos.x += _activeShotButton.resolvedStyle.width;
                    OnContextClick(overlayPos);
                    break;
            }
        }

        private void OnModelUpdate(PerformanceShot shot)
        {
            if (shot == null)
            {
                return;
            }

            _viewModel.IsInitialized.Where((init) => init).Subscribe((init) =>
            {
                if (!init)
                {
                    return;
                }

                // A deleted shot removes the row from the visual tree and disposes the controller
                // instead of redrawing.
                if (_viewModel.IsDeleted)
                {
                    Container.RemoveFromHierarchy();
                    Dispose();
                    return;
                }

                _model = shot;
                UpdateView();
            });
        }

        private void OnActiveShotSelected()
        {
            // A disabled shot cannot be made the active shot.
            if (!_viewModel.IsEnabled)
            {
                return;
            }

            _actionHandler.SetActiveShot(_model);
            UpdateView();
        }

        private void ToggleShotVisibility()
        {
            // Flips the last drawn state rather than reading the view model. Only the view model
            // flag is written here; SetShotVisibility also writes the shot's Enabled.
            _isEnabled = !_isEnabled;
            _viewModel.IsEnabled = _isEnabled;
            _actionHandler.SetShotEnabled(_model);
            UpdateView();

            OnVisibilityChanged?.Invoke();
        }

        private void UpdateViewToggleHandler(bool isOn)
        {
            OnModelUpdate(_model);
        }
    }
}
