/*
 * Drives one draggable UI Toolkit tile that shows a single shot parameter: the value for the
 * active shot, plus the average and standard deviation of that shot's group. The constructor wires
 * every data source, input, event and simulation stream to a small set of handlers, and most of
 * them end in UpdateView, which rebuilds the labels from the stored parameter and current shot.
 * OnShotSetAsActive and SetShotViewModel track which view model and shot feed the tile, and each
 * replaces the previous subscription when a new one arrives. Normalization mode is applied by
 * toggling shared style classes and showing a marker block. Drag start and tile removal are
 * reported through observables and are not carried out here.
 */
using System;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DG.Tweening;
using Zenlanix.CameraManagment.Locator;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UnitDisplay;
using static PRIBEVIO.StatusData;
using SegmentAnalytics;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Utils;
using Color = UnityEngine.Color;
using ShotParameter = Zenlanix.UnitDisplay.ShotParameter;
using UIToolkit = QuickEye.UIToolkit;

namespace Zenlanix.Components.Popups
{
    public class DataTileController : UITKComponentBase
    {
        /// <summary>
        /// Every subscription made in the constructor is added to this collection, so its lifetime
        /// matches the component.
        /// </summary>
        private CompositeDisposable _compositeDisposable => bec;

        #region UI
        [UIToolkit.Q("Title")]
        private Label _title;

        [UIToolkit.Q("DragButton")]
        private VisualElement _dragButton;

        [UIToolkit.Q("CloseButton")]
        private Button _closeButton;

        [UIToolkit.Q("ValueLabel")]
        private Label _valueLabel;

        [UIToolkit.Q("UnitsLabel")]
        private Label _unitsLabel;

        [UIToolkit.Q("TopColorBar")]
        private VisualElement _topColorBar;

        [UIToolkit.Q("BottomColorBar")]
        private VisualElement _bottomColorBar;

        [UIToolkit.Q("LeftLabel")]
        private Label _leftLabel;

        [UIToolkit.Q("RightLabel")]
        private Label _rightLabel;

        [UIToolkit.Q("TileContainer")]
        private VisualElement _tileContainer;

        [UIToolkit.Q("HitArea")]
        private VisualElement _hitArea;

        [UIToolkit.Q("NormBlock")]
        private VisualElement _normalizationBlock;

        [UIToolkit.Q("NormalizationBlock")]
        private VisualElement _normalizationBlockBackground;

        [UIToolkit.Q("Footer")]
        private VisualElement _footer;
        #endregion

        /// <summary>
        /// Vertical offset in pixels that the tile container slides to on hover, and its resting
        /// top position.
        /// </summary>
        private const float TileContainerDistance = 7f;
        /// <summary>
        /// Duration in seconds of the hover slide tween.
        /// </summary>
        private const float FadeDuration = 0.25f;

        private IGenericSessionDataSource _sessionDataSource;
        private IBottomDataTilesActionHandler _actionHandler;
        private InputCoordinator _inputCoordinator;
        private CameraLocationCoordinator _cameraLocationCoordinator;
        private IDataTileControllerDataSource _dataTileDataSource;

        public bool DisablePointerEvents { get; set; } = false;

        /// <summary>
        /// Set when a drag starts; it is not cleared inside this class.
        /// </summary>
        private bool _isDragging = false;

        private Subject<ShotParameter> _onShotPrameterRemovedSubject = new Subject<ShotParameter>();

        private PerformanceShot _currentShot;

        /// <summary>
        /// Nullable so UpdateView and the toggle handler can tell whether SetData has run yet.
        /// </summary>
        private ShotParameter? _shotParameter;

        private ShotViewModel _viewModel;

        private VisualElement _tileController;

        /// <summary>
        /// Current side length of the square tile. Font sizes are derived from it, so 50 gives 5 pt
        /// labels.
        /// </summary>
        private float _sideSize = 50f;

        private Subject<DataTileController> _onStartDragSubject = new Subject<DataTileController>();

        private Subject<DataTileController> _onEndDragSubject = new Subject<DataTileController>();

        public bool DragDeleted = false;

        /// <summary>
        /// Reading this before SetData has assigned a parameter throws, because Nullable.Value is
        /// empty.
        /// </summary>
        public ShotParameter ShotParameter => _shotParameter.Value;

        /// <summary>
        /// Same element as Container, exposed for code that moves the tile while dragging.
        /// </summary>
        public VisualElement DraggableContainer { get; private set; }

        /// <summary>
        /// Press point in tile-container local coordinates, recorded when a drag starts.
        /// </summary>
        public Vector2 Offset { get; private set; } = Vector2.zero;

        private Tweener _closeButtonTweener;

        private Tweener _tileContainerTweener;

        private ShotGroup _activeShotGroup;

        /// <summary>
        /// A left press is ignored while any listed panel or dialog is open, or while pointer
        /// events are disabled on this tile.
        /// </summary>
        private bool IgnoreLeftMouseClick => _dataTileDataSource.IsDataTileOptionsPageOpen
                                             || _dataTileDataSource.IsClubsAndTagsSelectionPanelOpen
                                             || _dataTileDataSource.IsAveragesPanelOpen
                                             || _dataTileDataSource.IsReportsPopupPanelOpen
                                             || _dataTileDataSource.IsReportsPageOpen
                                             || _dataTileDataSource.IsTargetModePanelOpen
                                             || _dataTileDataSource.IsRightHandMenuOpen
                                             || _dataTileDataSource.IsConfirmEndSessionDialog
                                             || DisablePointerEvents;

        public IObservable<ShotParameter> OnShotPrameterRemovedObservable => _onShotPrameterRemovedSubject.AsObservable();

        public IObservable<DataTileController> OnStartDragObservable => _onStartDragSubject.AsObservable();

        public IObservable<DataTileController> OnEndDragObservable => _onEndDragSubject.AsObservable();

        /// <summary>
        /// Fraction of the side size used as the label font size. A side of 200 gives 20.
        /// </summary>
        private const float _sizeModifier = 0.1f;

        /// <summary>
        /// Extra shrink for titles longer than _stringMaxLength characters. A side of 200 gives a
        /// 16 pt title.
        /// </summary>
        private const float _fontSizeModifier = 0.8f;

        private const int _stringMaxLength = 25;

        #region NormalizationModeMembers

        private INormalizationSessionDataSource _normalizationSessionDataSource;

        private bool _isNormalizationToggleEnabled;

        private ISessionRepoDataSource _sessionRepoDataSource;

        #endregion

        private LeftMenuDataAggregator _leftMenuDataAggregator;

        #region SegmentRegion
        private AnalyticsCoordinator _analyticsCoordinator;

        /// <summary>
        /// Enum names compared against the parameter's ToString result in GetDataValue.
        /// </summary>
        private const string GreensInRegulation = "GreensInReg";
        private const string Offline = "Offline";
        private const string TotalOffline = "TotalOffline";
        private const string ImpactConsistency = "ImpactConsistency";
        #endregion
        private const string NormalizationBackgroundStyle = "normalization-bottom-data-tile-background-color";

        private const string NormalizationTextStyle = "normalization-bottom-data-tile-text-color";
        /// <summary>
        /// USS class that is present while the footer is inactive and absent while it is active.
        /// </summary>
        private const string PositionClass = "translate-element-y-position";

        /// <summary>
        /// Metres per yard. Imperial distances are multiplied by it before being compared with a
        /// target radius.
        /// </summary>
        private const float ImperialMetricConversionValue = 0.9144f;

        public DataTileController(
            IGenericSessionDataSource sessionDataSource,
            IBottomDataTilesActionHandler actionHandler,
            InputCoordinator inputCoordinator,
            IDataTileControllerDataSource dataTileDataSource,
            VisualElement container,
            LeftMenuDataAggregator leftMenuDataAggregator,
            INormalizationSessionDataSource normalizationSessionDataSource,
            ISessionRepoDataSource sessionRepoDataSource,
            ShotParameter shotParameter,
            AnalyticsCoordinator analyticsCoordinator)
            : base(container)
        {
            // The toggle and active-group streams are subscribed first. If they emit at once on
            // subscribe, the flag and the fallback group are already set when SetData runs below.
            _sessionRepoDataSource = sessionRepoDataSource;
            _normalizationSessionDataSource = normalizationSessionDataSource;
            _normalizationSessionDataSource.OnNormalizationModeToggleObservable
                                           .Subscribe(OnNormalizationToggleChangedHandler)
                                           .AddTo(_compositeDisposable);
            _sessionRepoDataSource.OnActiveShotGroupObservable.Subscribe(SetActiveShotGroup).AddTo(_compositeDisposable);
            _tileController = Container;
            _analyticsCoordinator = analyticsCoordinator;
            _sessionDataSource = sessionDataSource;
            _actionHandler = actionHandler;
            _inputCoordinator = inputCoordinator;
            _dataTileDataSource = dataTileDataSource;
            _leftMenuDataAggregator = leftMenuDataAggregator;

            // Kept hidden until SetData runs near the end of the constructor and shows it.
            Container.SetDisplay(false);

            _inputCoordinator.OnLeftMouseDownObservable.Subscribe(OnLeftMouseDown).AddTo(_compositeDisposable);
            _viewSubjectDisposable.AddTo(_compositeDisposable);
            _sessionDataSource
                .OnShotSetAsActiveObservable.ObserveOnMainThread()
                .Subscribe(OnShotSetAsActive)
                .AddTo(_compositeDisposable);

            _leftMenuDataAggregator.OnHandednessChangeObservable.Subscribe(OnHandednessChange).AddTo(_compositeDisposable);

            DraggableContainer = Container;

            // Uses whatever the toggle subscription above has set, which is false if it has not
            // fired yet. UpdateView later recomputes the real state.
            _normalizationBlock.SetDisplay(_isNormalizationToggleEnabled);
            _normalizationBlockBackground.SetDisplay(_isNormalizationToggleEnabled);

            Container.OnMouseOverAsObservable().Subscribe(OnMouseOver).AddTo(_compositeDisposable);
            Container.OnMouseOutAsObservable().Subscribe(OnMouseOut).AddTo(_compositeDisposable);

            // Hides the close button instantly, with a zero duration, and makes it non-interactive
            // until the pointer hovers the tile.
            _closeButton.FadeToAndSetInteractive(0f, false, ref _closeButtonTweener, 0f, Ease.Linear);
            _closeButton.OnClickAsObservable().Subscribe(_ => OnRemoveSelected()).AddTo(_compositeDisposable);
            
            // The conversion ignores the Rx handler and returns SetTileFooter itself. Each bool
            // the event raises calls SetTileFooter directly, and the subscription only adds and
            // removes that handler with the component's lifetime.
            Observable.FromEvent<Action<bool>>(
                    handler => SetTileFooter,
                    h => EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().boolEvent += h,
                    h => EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().boolEvent -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(_compositeDisposable);

            Flight.FlightSimulation.OnSingleFrameSimulationCompleteObservable.Subscribe(OnSingleFrameSimulationComplete).AddTo(_compositeDisposable);

            // Must run after the data sources are assigned, because UpdateView reads the factory,
            // the normalization source and the current shot.
            SetData(shotParameter);
            
            ServiceLocator.Instance.UnitDisplaySettings.OnPolarityChangeObservable.Subscribe(OnPolarityChange).AddTo(_compositeDisposable);

            _sessionDataSource.OnSessionEndedObservable.Subscribe(ResetTiles).AddTo(_compositeDisposable);
            _sessionDataSource.OnResetTilesObservable.Subscribe(SetTilesToDefaultState).AddTo(_compositeDisposable);

            // Cleanup is driven by removal from the panel. See OnDetachFromPanel.
            Container.RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        private void OnHandednessChange(ShotDirection direction)
        {
            UpdateView();
        }

        private void OnPolarityChange(Polarity pole)
        {
            UpdateView();
        }

        /// <summary>
        /// Clears the shot first, so UpdateView finds no current shot and shows dashes.
        /// </summary>
        private void SetTilesToDefaultState()
        {
            ResetTiles();
            UpdateView();
        }

        /// <summary>
        /// Clears the shot on this tile and on the shared view model, so other users of that model
        /// also see no shot.
        /// </summary>
        private void ResetTiles()
        {
            _currentShot = null;

            if (_viewModel != null)
            {
                _viewModel.Value = null;
            }
        }

        /// <summary>
        /// The view-model subscription is held outside the composite disposable, so it is disposed
        /// separately before the component itself.
        /// </summary>
        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            Container.UnregisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
            _shotViewModelDisposable?.Dispose();
            Dispose();
        }

        /// <summary>
        /// The class checks make repeated calls with the same flag do nothing.
        /// </summary>
        private void SetTileFooter(bool isActive)
        {
            if (isActive)
            {
                if (_footer.ClassListContains(PositionClass))
                    _footer.RemoveFromClassList(PositionClass);
            }
            else
            {
                if (!_footer.ClassListContains(PositionClass))
                    _footer.AddToClassList(PositionClass);
            }
        }

        #region DragHandling

        /// <summary>
        /// Scales the tile to a square of the given side. For example 120 sets the width and height
        /// to 120 and the label fonts to 12. It also reapplies colours and normalization styling,
        /// so it requires the parameter already set by the constructor.
        /// </summary>
        public void SetToSize(float value)
        {
            _sideSize = value;
            
            SetTitleFontSize();
            
            _valueLabel.style.fontSize = _sideSize * _sizeModifier;
            _unitsLabel.style.fontSize = _sideSize * _sizeModifier;
            _leftLabel.style.fontSize = _sideSize * _sizeModifier;
            _rightLabel.style.fontSize = _sideSize * _sizeModifier;

            _tileController.style.width = new StyleLength(_sideSize);
            _tileController.style.height = new StyleLength(_sideSize);
            _tileContainer.style.top = TileContainerDistance;
            
            var display = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(_shotParameter.Value);
            SetTileNormalizationStyle(display, _shotParameter.Value, display.Category.color);
        }

        /// <summary>
        /// Depends on the current title text, so it must run after the title changes. SetTitle
        /// calls it for that reason. A 30-character title on a side of 100 gives 10 × 0.8 = 8.
        /// </summary>
        private void SetTitleFontSize()
        {
            float modValue = _sideSize * _sizeModifier;
            string titleText = _title.text;
            _title.style.fontSize = (titleText.Length <= _stringMaxLength) ? modValue : modValue * _fontSizeModifier;
        }

        #endregion

        /// <summary>
        /// UpdateView(true) shows the title, units and colours with dashes for the values, even if
        /// a shot is already known.
        /// </summary>
        private void SetData(ShotParameter parameter)
        {
            _shotParameter = parameter;
            Container.SetDisplay(true);
            UpdateView(true);
        }

        /// <summary>
        /// Redraws only when the simulated shot is the one shown, matched by Guid.
        /// </summary>
        private void OnSingleFrameSimulationComplete(IShot shot)
        {
            if (_currentShot != null && shot.Guid == _currentShot.Guid)
            {
                UpdateView();
            }
        }

        public void CloseTile() => OnRemoveSelected();

        /// <summary>
        /// A null panel means the tile is detached, so the screen-to-local conversion would have
        /// nothing to map against.
        /// </summary>
        private void OnLeftMouseDown(Vector2 pos)
        {
            if (IgnoreLeftMouseClick)
                return;

            if (_tileContainer.panel == null)
                return;

            pos = _tileContainer.ScreenToLocal(pos);

            // Presses on the close button are left to its click handler. Only presses inside the
            // hit area start a drag.
            if (_closeButton.localBound.Contains(pos))
                return;

            if (!_hitArea.localBound.Contains(pos))
                return;

            OnStartDrag(pos);
        }

        /// <summary>
        /// Before SetData the parameter is still empty, so an early toggle only records the flag.
        /// Afterwards the styling, marker block visibility and values are all recomputed.
        /// </summary>
        private void OnNormalizationToggleChangedHandler(bool isOn)
        {
            _isNormalizationToggleEnabled = isOn;
            if (_shotParameter != null)
            {
                var normalizationState = CheckNormalizationState();
                var parameter = _shotParameter.Value;
                CheckTileForNormalization(parameter);
                SetNormalizationStyle(normalizationState);
                ModifyNormalizationValues(normalizationState);
                _normalizationBlock.SetDisplay(normalizationState);
                _normalizationBlockBackground.SetDisplay(normalizationState);
                UpdateView();
            }
        }

        /// <summary>
        /// Clears the tile's background and then notifies drag listeners with this tile.
        /// </summary>
        private void OnStartDrag(Vector2 pos)
        {
            Offset = pos;
            Container.SetBackgroundColor(Color.clear);
            _isDragging = true;
            _onStartDragSubject.OnNext(this);
        }

        /// <summary>
        /// A null subject is ignored. Assigning the new composite to the serial disposable disposes
        /// the subscriptions made for the previous active shot.
        /// </summary>
        private void OnShotSetAsActive(BehaviorSubject<ShotViewModel> viewSubject)
        {
            if (viewSubject == null)
            {
                return;
            }

            var subscriptions = new CompositeDisposable();
            _viewSubjectDisposable.Disposable = subscriptions;

            // For each value the subject emits, the tile takes the subject's current model and
            // displays it. It then polls that shot's ClubData every frame while it is null. When
            // club data appears, TakeWhile completes and the model is applied again so the tile
            // redraws with it.
            Observable.Create<Unit>(observer =>
            {
                viewSubject.Subscribe(model =>
                {
                    _viewModel = viewSubject.Value;
                    SetShotViewModel(viewSubject.Value);

                    viewSubject.Value.Value
                               .ObserveEveryValueChanged(shot => shot.ClubData)
                               .TakeWhile(clubData => clubData == null)
                               .Subscribe(clubData =>
                               {
                               }, () =>
                               {
                                   SetShotViewModel(viewSubject.Value);
                                   observer.OnCompleted();
                               })
                               .AddTo(subscriptions);
                }).AddTo(subscriptions);
                return Disposable.Empty;
            }).Subscribe().AddTo(subscriptions);
        }

        /// <summary>
        /// Holds the subscriptions for the current active-shot subject. It belongs to the composite
        /// disposable, so it is released with the component.
        /// </summary>
        private readonly SerialDisposable _viewSubjectDisposable = new SerialDisposable();

        /// <summary>
        /// Subscription to the displayed view model's changes, replaced each time SetShotViewModel
        /// runs.
        /// </summary>
        private IDisposable _shotViewModelDisposable;

        /// <summary>
        /// Disposing the old subscription first ensures only the latest model drives this tile.
        /// </summary>
        private void SetShotViewModel(ShotViewModel model)
        {
            _shotViewModelDisposable?.Dispose();
            _viewModel = model;
            _currentShot = _viewModel.Value;
            _shotViewModelDisposable = _viewModel.OnChangeObservable
                                                 .ObserveOnMainThread()
                                                 .Subscribe(OnShotViewModelChange);
            UpdateView();
        }

        /// <summary>
        /// The close button fades in over 0.5 s unless the workflow is in SignatureFitState. The
        /// tile container slides up to -7 over 0.25 s.
        /// </summary>
        private void OnMouseOver(PointerOverEvent evt)
        {
            if (DisablePointerEvents)
                return;

            if (!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
            {
                _closeButton.FadeToAndSetInteractive(1f, true, ref _closeButtonTweener, 0.5f, Ease.Linear);
            }

            _tileContainer.MoveToAndSetInteractivity(new Vector2(-1, -TileContainerDistance), false, ref _tileContainerTweener,
                                                     FadeDuration, Ease.OutCubic);
        }

        /// <summary>
        /// Reverses the hover: the close button fades out and becomes non-interactive, and the
        /// container slides back to +7.
        /// </summary>
        private void OnMouseOut(PointerOutEvent evt)
        {
            if (DisablePointerEvents)
                return;

            _closeButton.FadeToAndSetInteractive(0f, false, ref _closeButtonTweener, 0.5f, Ease.Linear);
            _tileContainer.MoveToAndSetInteractivity(new Vector2(-1, TileContainerDistance), false, ref _tileContainerTweener,
                                                     FadeDuration, Ease.OutCubic);
        }

        /// <summary>
        /// A null shot clears the tile to dashes immediately. Otherwise the shot is applied only
        /// once the view model reports it is initialized.
        /// </summary>
        private void OnShotViewModelChange(PerformanceShot shot)
        {
            if (shot == null)
            {
                _currentShot = null;
                UpdateView(true);
                return;
            }

            _viewModel.IsInitialized.Where(init => init).Subscribe(init =>
            {
                if (!init)
                    return;
                _currentShot = shot;
                UpdateView();
            });
        }

        /// <summary>
        /// Exits without changes when no parameter is set or the parameter has no display category.
        /// Values stay "-" when there is no current shot or setToDefaults is true. Average and
        /// standard deviation are computed over the current shot's whole group.
        /// </summary>
        private void UpdateView(bool setToDefaults = false)
        {
            if (!_shotParameter.HasValue)
                return;

            var factory = ServiceLocator.Instance.ViewDataFactory;
            var display = factory.GetDisplayInfo(_shotParameter.Value);

            if (display.Category == null)
            {
                return;
            }

            string currentDataValue = "-";
            string shotAverage = "-";
            string shotStdDev = "-";

            if (_currentShot != null && !setToDefaults)
            {
                var avgData = factory.GetDataInfoFromGroup(_currentShot.ShotGroup, _shotParameter.Value, CalculationType.Average);
                var stdDevData = factory.GetDataInfoFromGroup(_currentShot.ShotGroup, _shotParameter.Value, CalculationType.StdDev);

                currentDataValue = GetDataValue();
                shotAverage = avgData.DisplayValue();
                shotStdDev = stdDevData.DisplayValue();

            }

            // The name is upper-cased before the language lookup and again after it.
            SetTitle(LanguageProcessor.GetString(display.Name.ToUpper()).ToUpper());
            _valueLabel.text = currentDataValue.ToUpper();
            _unitsLabel.text = LanguageProcessor.GetString(display.Unit).ToUpper();

            // The category colour fills both colour bars. The top bar is set inside
            // SetTileNormalizationStyle.
            Color switchColor = display.Category.color;
            SetTileNormalizationStyle(display, _shotParameter.Value, switchColor);

            _bottomColorBar.SetBackgroundColor(switchColor);

            _leftLabel.text = shotAverage.ToUpper();
            _rightLabel.text = shotStdDev.ToUpper();
        }

        /// <summary>
        /// Starts from the factory's formatted value and overrides it for a few parameters matched
        /// by enum name. Offline and TotalOffline are rounded to one decimal, so 3.46 becomes
        /// "3.5". ImpactConsistency is rounded to a whole number, so 7.6 becomes "8". Math.Round
        /// rounds midpoints to even, so 2.5 becomes "2". GreensInReg is replaced by a count of
        /// shots.
        /// </summary>
        private string GetDataValue()
        {
            var factory = ServiceLocator.Instance.ViewDataFactory;
            var dataValue = factory.GetDataInfoFromShot(_currentShot, _shotParameter.Value).DisplayValue();
            // ToString on the nullable returns the underlying enum name, which is what the case
            // labels match.
            string paraString = _shotParameter.ToString();
            double rawValue = factory.GetDataInfoFromShot(_currentShot, _shotParameter.Value).GetValue();
            switch (paraString)
            {
                case Offline:
                case TotalOffline:
                    dataValue = Math.Round(rawValue, 1).ToString();
                    break;
                case ImpactConsistency:
                    dataValue = ((int)Math.Round(rawValue)).ToString();
                    break;
                case GreensInRegulation:
                    dataValue = CalculateGreensInRegulation();
                    break;
            }

            return dataValue;
        }

        /// <summary>
        /// The value label's class list marks the state for all seven elements. They are added
        /// together only when it is missing and removed together only when it is present, so
        /// repeated calls change nothing.
        /// </summary>
        private void SetNormalizationStyle(bool isNormalizedTile)
        {
            if (isNormalizedTile)
            {
                if (!_valueLabel.ClassListContains(NormalizationTextStyle))
                {
                    _valueLabel.AddToClassList(NormalizationTextStyle);
                    _unitsLabel.AddToClassList(NormalizationTextStyle);
                    _leftLabel.AddToClassList(NormalizationTextStyle);
                    _rightLabel.AddToClassList(NormalizationTextStyle);
                    _title.AddToClassList(NormalizationTextStyle);
                    _tileContainer.AddToClassList(NormalizationBackgroundStyle);
                    _normalizationBlock.AddToClassList(NormalizationTextStyle);
                }
            }
            else
            {
                if (!_valueLabel.ClassListContains(NormalizationTextStyle))
                    return;

                _valueLabel.RemoveFromClassList(NormalizationTextStyle);
                _unitsLabel.RemoveFromClassList(NormalizationTextStyle);
                _leftLabel.RemoveFromClassList(NormalizationTextStyle);
                _rightLabel.RemoveFromClassList(NormalizationTextStyle);
                _title.RemoveFromClassList(NormalizationTextStyle);
                _tileContainer.RemoveFromClassList(NormalizationBackgroundStyle);
                _normalizationBlock.RemoveFromClassList(NormalizationTextStyle);

            }
        }

        private void ModifyNormalizationValues(bool isModified)
        {

        }

        /// <summary>
        /// True only when a parameter is set, normalization mode is on, and the parameter is in the
        /// normalizable set.
        /// </summary>
        private bool CheckTileForNormalization(ShotParameter? parameter)
        {
            return parameter != null && _isNormalizationToggleEnabled && CheckNormalizationParameters(parameter);
        }

        /// <summary>
        /// Normalization applies to the enum range from BackSpin through TotalOffline, and to every
        /// value from HangTime upward except ClubSpeedImpactPoint. None never qualifies. This
        /// depends on the declared order of ShotParameter.
        /// </summary>
        private bool CheckNormalizationParameters(ShotParameter? parameter)
        {
            if (parameter != null)
            {
                if (parameter == ShotParameter.None)
                    return false;

                if (((int)parameter >= (int)ShotParameter.BackSpin && (int)parameter <= (int)ShotParameter.TotalOffline) ||
                    ((int)parameter >= (int)ShotParameter.HangTime && parameter != ShotParameter.ClubSpeedImpactPoint))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts a space at each case or letter boundary: between a capital and a following
        /// capital-plus-lowercase pair, before a capital that follows a non-capital, and between a
        /// letter and a following non-letter. For example "BackSpin" becomes "BACK SPIN" and
        /// "AXIS3" becomes "AXIS 3".
        /// </summary>
        private void SetTitle(string value)
        {
            var reg = new System.Text.RegularExpressions.Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);

            _title.text = reg.Replace(value, " ").ToUpper();

            SetTitleFontSize();
        }

        /// <summary>
        /// Reloads the toggle flag from the data source rather than trusting the last event. The
        /// marker block, the style classes and the values therefore always follow the current mode.
        /// </summary>
        private void SetTileNormalizationStyle(DisplayInfo display, ShotParameter param, Color displayColor)
        {
            _topColorBar.SetBackgroundColor(displayColor);
            _normalizationBlockBackground.SetBackgroundColor(displayColor);
            _isNormalizationToggleEnabled = _normalizationSessionDataSource.IsNormalizationModeOn;
            bool normalizeTile = CheckNormalizationState();
            _normalizationBlock.SetDisplay(normalizeTile);
            _normalizationBlockBackground.SetDisplay(normalizeTile);
            SetNormalizationStyle(normalizeTile);
            ModifyNormalizationValues(normalizeTile);
        }

        /// <summary>
        /// Converts the enum name to upper snake case for analytics, so "BackSpin" becomes
        /// "BACK_SPIN". It then emits the parameter. It does not hide or dispose the tile itself.
        /// </summary>
        private void OnRemoveSelected()
        {
            string trackingParameter = System.Text.RegularExpressions.Regex.Replace(_shotParameter.Value.ToString(), "(?<!^)([A-Z])", "_$1");
            _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Parameter Removed - Pro",
                                                 new AnalyticsTrackParameterToggledData { parameter = trackingParameter.ToUpper() });
            _onShotPrameterRemovedSubject.OnNext(_shotParameter.Value);
        }

        /// <summary>
        /// Counts the shots in the current shot's group whose distance to target is within that
        /// shot's target radius. For example, with imperial units, a distance of 10 becomes 9.144,
        /// which counts against a radius of 10. A null group gives "0".
        /// </summary>
        private string CalculateGreensInRegulation()
        {
            int greensInRegCount = 0;
            var units = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits;

            ShotGroup group = _currentShot.ShotGroup;
            if (group != null)
            {
                foreach (var shot in group.Shots)
                {
                    float targetRadius = shot.TargetRadius;
                    var distanceToTarget = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.DistanceToTarget).GetValue();
                    if (units == UnitSystem.Imperial)
                        distanceToTarget *= ImperialMetricConversionValue;

                    if (distanceToTarget <= targetRadius)
                    {
                        greensInRegCount++;
                    }
                }
            }

            return greensInRegCount.ToString();
        }

        /// <summary>
        /// The group is taken from the current shot when there is one, otherwise from the active
        /// group the repository last reported. With neither, the tile is not normalized.
        /// </summary>
        private bool CheckNormalizationState()
        {
            var isTileNormalizable = CheckTileForNormalization(_shotParameter);
            var isGroupNormalized = false;
            if (_currentShot != null)
            {
                isGroupNormalized = _currentShot.ShotGroup.IsGroupNormalized();
            }
            else if (_activeShotGroup != null)
            {
                isGroupNormalized = _activeShotGroup.IsGroupNormalized();
            }
            return isTileNormalizable && isGroupNormalized && _isNormalizationToggleEnabled;
        }

        /// <summary>
        /// Fallback group for CheckNormalizationState when no shot is displayed.
        /// </summary>
        private void SetActiveShotGroup(ShotGroup shotGroup)
        {
            _activeShotGroup = shotGroup;
        }
    }
}
