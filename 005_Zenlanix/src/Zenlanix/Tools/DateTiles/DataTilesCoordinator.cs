/*
 * Keeps the bottom data-tile strip in step with the saved tile configuration and with the UI view
 * that is showing. When the main scene loads, it subscribes to the parameters-changed event and to
 * handedness changes, pushes the current config and loads the tile grid popup. The UiManager
 * arrives later by injection, and its show and hide view streams drive the show flag and the
 * options-view signals. Consumers read this state through the explicit IBottomDataTilesDataSource
 * and ISfeBottomTileActionHandler members, which expose the private subjects as observables, and
 * write back through RemoveParameter and the drag-bar and add-button calls.
 */
using System;
using System.Collections.Generic;
using static PRIBEVIO.StatusData;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Base;
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using Zenlanix.UiManagment;
using Zenlanix.Tools.Components.LeftMenu;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;

namespace Zenlanix.Tools.DateTiles
{
    public class DataTilesCoordinator : CoordinatorBase, IBottomDataTilesActionHandler, IBottomDataTilesDataSource, IGenericViewDataTileResizeDataSource, ISfeBottomTileActionHandler
    {

        private PrefabLoader _prefabLoader;
        /// <summary>
        /// Holds the single popup-load subscription; LoadDataTilesGrid replaces it, so only the
        /// latest load stays subscribed.
        /// </summary>
        private SerialDisposable _disposable = new SerialDisposable();
        private SceneCoordinator _sceneCoordinator;
        private LeftMenuDataAggregator _leftMenuDataAggregator;
        /// <summary>
        /// Show flag for the tiles. As a ReactiveProperty it replays its current value (false at
        /// start) to new subscribers and does not emit again when set to the value it already
        /// holds.
        /// </summary>
        private ReactiveProperty<bool> _onShowSubject = new ReactiveProperty<bool>();
        private Subject<UniRx.Unit> _onShowDataTileOptionsView = new Subject<UniRx.Unit>();
        private Subject<UniRx.Unit> _onHideDataTileOptionsView = new Subject<UniRx.Unit>();
        private Subject<float> _onSetDragBarPositionPercentage = new Subject<float>();
        /// <summary>
        /// Records that Canvas-DefaultLayout was the last view shown, so that OnShowView hides the
        /// tiles only on the first other view after it; otherwise it is reset to an empty string.
        /// </summary>
        private string _lastView;
        private UiManager _uiManager;
        /// <summary>
        /// Starts with null, so a subscriber that attaches before any config is pushed first
        /// receives null; after that it replays the latest config.
        /// </summary>
        private readonly BehaviorSubject<DataTileConfig> _onDataTilesUpdateSubject = new BehaviorSubject<DataTileConfig>(null);
        private Subject<float> _onDragBarPositionChangedSubject = new Subject<float>();

        public DataTilesCoordinator(PrefabLoader prefabLoader, LeftMenuDataAggregator leftMenuDataAggregator, SceneCoordinator sceneCoordinator, InjectionCoordinator injectionCoordinator)
        {
            _leftMenuDataAggregator = leftMenuDataAggregator;
            _prefabLoader = prefabLoader;
            _sceneCoordinator = sceneCoordinator;
            // Injection runs once the UiManager is supplied and hooks its show and hide view
            // streams; until then no view changes reach this class.
            injectionCoordinator.Inject<UiManager>(Injection);
            _sceneCoordinator.OnSceneLoadedObservable.ObserveOnMainThread().Subscribe(OnSceneLoaded).AddTo(_disposables);
        }

        private void Injection(UiManager uiManager)
        {
            _uiManager = uiManager;
            _uiManager.OnShowComponentViewObservable.ObserveOnMainThread().Subscribe(OnShowView).AddTo(_disposables);
            _uiManager.OnHideComponentViewObservable.ObserveOnMainThread().Subscribe(OnHideView).AddTo(_disposables);
        }

        /// <summary>
        /// Pushes the drag-bar position before the config, so a subscriber to both streams receives
        /// the position first; the position defaults to 70.
        /// </summary>
        public void LoadSfeDataTileConfig(DataTileConfig config, float dragBarPositionPercentage = 70)
        {
            _onSetDragBarPositionPercentage.OnNext(dragBarPositionPercentage);
            _onDataTilesUpdateSubject.OnNext(config);
        }

        public void LoadDataTilesGrid()
        {
            // Disposes any earlier popup subscription first. Subscribing is what starts loading
            // the BottomDataTilesCoordinator popup, and the result arrives on the main thread.
            _disposable.Disposable?.Dispose();
            _disposable.Disposable = _prefabLoader.LoadPopupAsObservable<BottomDataTilesCoordinator>(new BottomDataTilesModel()).ObserveOnMainThread().Subscribe(coordinator =>
            {

            });
        }

        private void OnSceneLoaded(SceneLoadModel model)
        {
            // Only the main scene sets up the tiles; loads of other scenes are ignored.
            if (model.SceneId != SceneId.MAIN_SCENE)
                return;
            // The conversion ignores the observer handler it is given and returns
            // OnParametersChangedEvent, so that method itself is added to simpleEvent. The empty
            // Subscribe() performs the add, and disposing _disposables removes it again.
            Observable.FromEvent<Action>(handler => OnParametersChangedEvent, h => EventManager.Instance.GetEvent<OnDataTileParametersChangedEvent>().simpleEvent += h, h => EventManager.Instance.GetEvent<OnDataTileParametersChangedEvent>().simpleEvent -= h).ObserveOnMainThread().Subscribe().AddTo(_disposables);
            _leftMenuDataAggregator.OnHandednessChangeObservable.Subscribe(OnHandednessChange).AddTo(_disposables);
            // Pushes the saved config once straight away, so subscribers get it without waiting
            // for the event to fire.
            OnParametersChangedEvent();
            LoadDataTilesGrid();
        }

        private void OnHandednessChange(ShotDirection direction)
        {
            this.LogInc(StringExtensions.AsComment($"Direction: {direction}"), LogColors.LAWN_GREEN);
        }

        private void OnShowView(string view)
        {
            if (string.IsNullOrEmpty(view))
                return;

            // The main settings canvas and the SignatureFitState workflow state both clear
            // _lastView and leave the show flag and the option signals untouched.
            if (view == "Canvas-MainSettings" || ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
            {
                _lastView = "";
                return;
            }

            // Showing the default layout refreshes the config and shows the tiles. The eight
            // option-related views only signal the options view, and the target mode panel hides
            // the tiles.
            switch (view)
            {
                case "Canvas-DefaultLayout":
                    OnParametersChangedEvent();
                    _lastView = view;
                    _onShowSubject.Value = true;
                    break;
                case "Zenlanix.UiManagment.Pages.DataTileOptionsPage":
                case "FlightView":
                case "TableView":
                case "ClubView":
                case "ConfirmEndSessionDialog":
                case "ClubsAndTagsSelectionPanel":
                case "AveragesPanel":
                case "ReportsPopupPanel":
                    _onShowDataTileOptionsView.OnNext();
                    break;
                case "TargetModePanel":
                    _onShowSubject.Value = false;
                    break;
                // Any other view hides the tiles only if the default layout was the last one
                // recorded. Example: after DefaultLayout, showing view X hides the tiles and
                // clears _lastView, so a following view Y changes nothing.
                default:
                    if (_lastView == "Canvas-DefaultLayout")
                    {
                        _lastView = "";
                        _onShowSubject.Value = false;
                    }
                    break;
            }
        }

        private void OnHideView(string view)
        {
            // Hides are ignored entirely while in SignatureFitState; unlike OnShowView, hiding
            // never changes _lastView.
            if (string.IsNullOrEmpty(view) || ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
                return;

            // The same eight views that signal show in OnShowView signal hide here. Closing the
            // target mode panel or the session browser page shows the tiles again, and any other
            // view is ignored.
            switch (view)
            {
                case "Zenlanix.UiManagment.Pages.DataTileOptionsPage":
                case "FlightView":
                case "TableView":
                case "ClubView":
                case "ConfirmEndSessionDialog":
                case "ClubsAndTagsSelectionPanel":
                case "AveragesPanel":
                case "ReportsPopupPanel":
                    _onHideDataTileOptionsView.OnNext();
                    break;
                case "TargetModePanel":
                case "Zenlanix.UiManagment.Pages.SessionBrowserPage":
                    _onShowSubject.Value = true;
                    break;
            }
        }

        private void OnParametersChangedEvent()
        {
            // Reads the saved config again and pushes it to every subscriber of the data-tiles
            // stream.
            _onDataTilesUpdateSubject.OnNext(GetDataTileConfig());
        }

        private DataTileConfigDataModel GetDatTileConfigModel()
        {
            // Looks up the save entry stored under SystemGuids.DataTileConfig; the cast yields
            // null if that entry has another type.
            return ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig) as DataTileConfigDataModel;
        }

        private DataTileConfig GetDataTileConfig()
        {
            return GetDatTileConfigModel().GetConfig("") as DataTileConfig;
        }

        /// <summary>
        /// Replaces the saved parameter list with the one given. Callers edit a list they read
        /// earlier and pass it back in, as RemoveParameter does.
        /// </summary>
        private void SaveParameters(List<ShotParameter> parameters, bool triggerEvent = true)
        {
            var dataModel = GetDatTileConfigModel();
            var saveDataTilesModel = dataModel.GetConfig("") as DataTileConfig;
            saveDataTilesModel.parameters = parameters;
            // Writes the whole data model, not just the list, so it must be the same model whose
            // config was edited above.
            ServiceLocator.Instance.SaveLibrary.WriteJson(dataModel);
            // Once the main scene has wired the event, raising it makes OnParametersChangedEvent
            // re-read the config and push it; pass false to save without notifying.
            if (triggerEvent)
                EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();
        }

        public void OnDragBarPositionChanged(float position)
        {
            // This is a plain Subject, so a subscriber that attaches late misses earlier
            // positions.
            _onDragBarPositionChangedSubject.OnNext(position);
        }
        
        public void OnSetAddButton(bool isAddButtonOn)
        {
            // Only stores the flag; no stream is notified of the change.
            IsTilesActive = isAddButtonOn;
        }
        
        IObservable<DataTileConfig> IBottomDataTilesDataSource.OnDataTilesUpdateObservable => _onDataTilesUpdateSubject.AsObservable();
        IObservable<bool> IBottomDataTilesDataSource.OnShowObservable => _onShowSubject.AsObservable();
        IObservable<UniRx.Unit> IBottomDataTilesDataSource.OnShowDataTileOptionsViewObservable => _onShowDataTileOptionsView.AsObservable();
        IObservable<UniRx.Unit> IBottomDataTilesDataSource.OnHideDataTileOptionsViewObservable => _onHideDataTileOptionsView.AsObservable();
        IObservable<float> IBottomDataTilesDataSource.OnSetDragBarPositionPercentage => _onSetDragBarPositionPercentage.AsObservable();
        public IObservable<float> OnDragBarPositionChangedObservable => _onDragBarPositionChangedSubject.AsObservable();

        public bool IsTilesActive { get; set; }

        void IBottomDataTilesActionHandler.RemoveParameter(ShotParameter shotParameter)
        {
            var dataTileConfig = GetDataTileConfig();
            // List.Remove drops the first equal entry. If none matches, nothing is removed, yet
            // the list is still saved and the changed event is still raised.
            dataTileConfig.parameters.Remove(shotParameter);
            SaveParameters(dataTileConfig.parameters);
        }

        #region workflow
        /// <summary>
        /// These are plain Subjects that keep no value, so a subscriber that attaches after
        /// OnSetDataTileSize, OnSetDisabled or OnSetEnabled has run misses that call.
        /// </summary>
        private Subject<float> _onSetDataTileSizeForSfe = new Subject<float>();
        private Subject<UniRx.Unit> _onDisableTilesForSfe = new Subject<UniRx.Unit>();
        private Subject<UniRx.Unit> _onEnableTilesForSfe = new Subject<UniRx.Unit>();
        IObservable<float> ISfeBottomTileActionHandler.OnSetDataTileSizeForSfeObservable => _onSetDataTileSizeForSfe.AsObservable();
        IObservable<UniRx.Unit> ISfeBottomTileActionHandler.OnDisableTilesForSfeObservable => _onDisableTilesForSfe.AsObservable();
        IObservable<UniRx.Unit> ISfeBottomTileActionHandler.OnEnableTilesForSfeObservable => _onEnableTilesForSfe.AsObservable();

        public void OnSetDataTileSize(float size)
        {
            _onSetDataTileSizeForSfe.OnNext(size);
        }

        public void OnSetDisabled()
        {
            _onDisableTilesForSfe.OnNext();
        }

        public void OnSetEnabled()
        {
            _onEnableTilesForSfe.OnNext();
        }
        #endregion
    }
}
