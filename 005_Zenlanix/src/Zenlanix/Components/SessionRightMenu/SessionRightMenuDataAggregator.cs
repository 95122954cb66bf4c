/*
 * Stands between the session right-menu buttons and the stored iso and flight configs. Buttons ask
 * it for models, observables and initial states. It derives those states from the repository's
 * config models. OnModelChange applies a changed button model: it writes the matching config
 * field, toggles overlays, switches the isometric camera or raises flight-config events. After
 * that it notifies the repository and fires OnModelChangeObservable. Its three collaborators
 * arrive later through the injection coordinator, so they are set only once the coordinator calls
 * Inject.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Base;
using Zenlanix.Components.FlightView;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.Tools.Repositories;
using Zenlanix.UiManagment.PageComponents;
using UniRx;
using Zenlanix.CameraManagment;

namespace Zenlanix.Components.SessionRightMenu
{
    public class SessionRightMenuDataAggregator : DataAggregatorBase, IRightMenuButtonBaseDataSource, IFlightViewDataAggregatorActionHandler
    {
        /// <summary>
        /// Each multiplier is the number of standard deviations on either side of the mean that
        /// encloses that percentage of a normal distribution. For example, ±0.674σ covers 50%.
        /// </summary>
        public static readonly float StandardDeviation25Multiplier = 0.319f;
        public static readonly float StandardDeviation50Multiplier = 0.674f;
        public static readonly float StandardDeviation75Multiplier = 1.15f;

        public static readonly int Deviation25 = 25;
        public static readonly int Deviation50 = 50;
        public static readonly int Deviation75 = 75;

        public IObservable<Unit> OnModelChangeObservable => _onModelChangeSubject.AsObservable();
        
        private Subject<Unit> _onModelChangeSubject = new Subject<Unit>();

        private readonly SessionRightMenuRepository _repository;
        private readonly InjectionCoordinator _injectionCoordinator;

        /// <summary>
        /// These lists group button types so that each handler can pick its branch with a
        /// membership test.
        /// </summary>
        private List<MenuButtonType> _rangeButtons = new()
        {
            MenuButtonType.Curve,
            MenuButtonType.Dispersion,
            MenuButtonType.ApexGrid,
            MenuButtonType.Offline,
            MenuButtonType.Distance
        };
        
        private List<MenuButtonType> _viewButtons = new()
        {
            MenuButtonType.DownTheLine,
            MenuButtonType.ThreeQuarterView,
            MenuButtonType.SideView,
            MenuButtonType.TopDown
        };
        
        private List<MenuButtonType> _flightViewButtons = new()
        {
            MenuButtonType.TopFlightView,
            MenuButtonType.SideFlightView,
            MenuButtonType.AllFlightView
        };

        private List<MenuButtonType> _standardDeviationButtons = new()
        {
            MenuButtonType.Deviation25,
            MenuButtonType.Deviation50,
            MenuButtonType.Deviation75
        };
        
        private List<MenuButtonType> _flightViewSettingsButtons = new()
        {
            MenuButtonType.GridLabels,
            MenuButtonType.DispersionCircles,
            MenuButtonType.StandardDeviation
        };

        private IsometricViewOverlayComponent _isometricViewOverlayComponent;
        private ISessionRightMenuDataAggregatorActionHandler _camerasController;
        private ISessionDACompareActionHandler _actionHandler;

        public SessionRightMenuDataAggregator(SessionRightMenuRepository repository, InjectionCoordinator injectionCoordinator)
        {
            _repository = repository;
            _injectionCoordinator = injectionCoordinator;

            // Collaborators are delivered through a callback rather than the constructor. Anything
            // that uses the camera handler, overlay component or compare handler depends on that
            // callback having run.
            _injectionCoordinator.Inject<ISessionRightMenuDataAggregatorActionHandler,IsometricViewOverlayComponent, ISessionDACompareActionHandler>(Inject);
        }

        private void Inject(ISessionRightMenuDataAggregatorActionHandler camerasController, IsometricViewOverlayComponent isometricViewOverlayComponent, ISessionDACompareActionHandler actionHandler)
        {
            _camerasController = camerasController;
            _isometricViewOverlayComponent = isometricViewOverlayComponent;
            _actionHandler = actionHandler;
        }
        
        
        public RightMenuEventModel GetModelForButtonType(MenuButtonType buttonType)
        {
            var buttonModel = _repository.ButtonModels[buttonType];
            
            var key = buttonType.ToString().FromUpperCaseToCamelCase();
            // The label is overwritten with the localized text of the button type's name each time
            // a model is requested.
            buttonModel.Label = LanguageProcessor.GetString(key);
            return buttonModel;
        }

        public void OnModelChange(RightMenuEventModel model)
        {
            // The configs are updated first. Only then are the repository and
            // OnModelChangeObservable subscribers told about the change.
            UpdateDataBasedOnModel(model);
            
            _repository.OnModelChange(model);
            _onModelChangeSubject.OnNext();
        }

        public Subject<RightMenuEventModel> GetObservableForButtonType(MenuButtonType buttonType)
        {
            return _repository.GetObservableForButtonType(buttonType);
        }

        public IObservable<bool> GetActiveStateForButtonType(MenuButtonType buttonType)
        {
            // Every subscription reads the repository again, emits one bool and completes. It
            // returns Disposable.Empty, so disposing the subscription does not cancel the inner
            // repository read.
            return Observable.Create<bool>(observer =>
            {
                // Deviation buttons are judged from the flight config; every other type is judged
                // from the iso config.
                if (_standardDeviationButtons.Contains(buttonType))
                {
                    _repository.GetFlightConfigModel().Subscribe((flightConfigModel) =>
                    {
                        var flightConfig = flightConfigModel.GetFlightConfig();
                        
                        bool isActive = false;

                        switch (buttonType)
                        {
                            case MenuButtonType.Deviation25:
                                // Exact float equality holds here because the same readonly
                                // constants are the only values written to the multiplier further
                                // down. A multiplier with any other value leaves all three
                                // deviation buttons inactive.
                                isActive = flightConfig.standardDeviationMultiplier == StandardDeviation25Multiplier;
                                break;
                            
                            case MenuButtonType.Deviation50:
                                isActive = flightConfig.standardDeviationMultiplier == StandardDeviation50Multiplier;

                                break;
                            
                            case MenuButtonType.Deviation75:
                                isActive = flightConfig.standardDeviationMultiplier == StandardDeviation75Multiplier;

                                break;
                        }
                        
                        observer.OnNext(isActive);
                        observer.OnCompleted();
                    });
                }
                else
                {
                    _repository.GetIsoConfigModel().Subscribe((isoConfigModel) =>
                    {
                        var isoConfig = isoConfigModel.GetIsoConfig();

                        bool isActive = false;

                        switch (buttonType)
                        {
                            case MenuButtonType.Curve:
                                isActive = isoConfig.curve;
                                break;
                            case MenuButtonType.Dispersion:
                                isActive = isoConfig.dispersion;
                                break;
                            case MenuButtonType.ApexGrid:
                                isActive = isoConfig.apexGrid;
                                break;
                            case MenuButtonType.Offline:
                                isActive = isoConfig.offline;
                                break;
                            case MenuButtonType.Distance:
                                isActive = isoConfig.distance;
                                break;
                            case MenuButtonType.TargetMode:
                                isActive = isoConfig.target;
                                break;
                             // TopFlightView always starts active. SideFlightView and
                             // AllFlightView have no case, so they start inactive whatever the
                             // saved flight type is.
                             case MenuButtonType.TopFlightView:
                                isActive = true;
                                break;
                        }
                        
                        // Types with no case, such as the view buttons, report false.
                        observer.OnNext(isActive);
                        observer.OnCompleted();
                    });
                }
                
                return Disposable.Empty;
            });
        }
        
        public IObservable<float> GetFloatValueForButtonType(MenuButtonType buttonType)
        {
            return Observable.Create<float>(observer =>
            {
                _repository.GetIsoConfigModel().Subscribe((isoConfigModel) =>
                {
                    var floatValue = 0f;
                    var isoConfig = isoConfigModel.GetIsoConfig();

                    // Only LinePosition returns the stored value; every other type emits 0.
                    if (buttonType == MenuButtonType.LinePosition)
                    {
                        floatValue = isoConfig.linePosition;
                    }

                    observer.OnNext(floatValue);
                    observer.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// The iso config and the flight config are both read, in that order, and each one checks
        /// the model's type against its own groups.
        /// </summary>
        private void UpdateDataBasedOnModel(RightMenuEventModel model)
        {
            _repository.GetIsoConfigModel().Subscribe((isoConfigModel) =>
            {
                var isoConfig = isoConfigModel.GetIsoConfig();

                // Range buttons set their config flag, toggle the matching overlay, save the iso
                // config and stop.
                if (_rangeButtons.Contains(model.ButtonType))
                {
                    switch (model.ButtonType)
                    {
                        case MenuButtonType.Curve:
                            isoConfig.curve = model.IsActive;
                            _isometricViewOverlayComponent.ToggleCurve(model.IsActive);
                            break;
                        
                        case MenuButtonType.Dispersion:
                            isoConfig.dispersion = model.IsActive;
                            _isometricViewOverlayComponent.ToggleEllipses(model.IsActive);
                            if (model.IsActive)
                            {
                                // Turning dispersion on also turns compare mode on. Turning it off
                                // leaves compare mode as it is.
                                _actionHandler.SetCompareModeState(true);
                            }
                            break;
                        
                        case MenuButtonType.ApexGrid:
                            isoConfig.apexGrid = model.IsActive;
                            _isometricViewOverlayComponent.ToggleApex(model.IsActive);
                            break;
                        
                        case MenuButtonType.Offline:
                            isoConfig.offline = model.IsActive;
                            _isometricViewOverlayComponent.ToggleOffline(model.IsActive);
                            break;
                        
                        case MenuButtonType.Distance:
                            isoConfig.distance = model.IsActive;
                            _isometricViewOverlayComponent.ToggleDistance(model.IsActive);
                            break;
                    }
                    _repository.SaveIsoConfigModel(isoConfigModel);
                    return;
                }
                
                // View buttons only switch the camera; the iso config is not saved for them.
                if (_viewButtons.Contains(model.ButtonType))
                {
                    // Back is the starting value, so a type without a case here would select the
                    // Back view.
                    IsometricViewType viewType = IsometricViewType.Back;
                    
                    switch (model.ButtonType)
                    {
                        case MenuButtonType.DownTheLine:
                            viewType = IsometricViewType.Back;
                            break;
                        
                        case MenuButtonType.ThreeQuarterView:
                            viewType = IsometricViewType.Isometric;
                            break;
                        
                        case MenuButtonType.SideView:
                            viewType = IsometricViewType.Side;
                            break;
                        
                        case MenuButtonType.TopDown:
                            viewType = IsometricViewType.Overhead;
                            
                            break;
                    }
                    
                    _camerasController.SetupCameraType(viewType);
                    
                    return;
                }

                // SavePosition stores the model's FloatValue as the line position. Other types
                // leave the iso config unsaved.
                if (model.ButtonType == MenuButtonType.SavePosition)
                {
                    isoConfig.linePosition = model.FloatValue;
                    _repository.SaveIsoConfigModel(isoConfigModel);
                    return;
                }
            });
            
            // The flight config is read for every model, including range and view buttons.
            _repository.GetFlightConfigModel().Subscribe((flightConfigModel) =>
            {
                var flightConfig = flightConfigModel.GetFlightConfig();

                if (_flightViewButtons.Contains(model.ButtonType))
                {
                    switch (model.ButtonType)
                    {
                        case MenuButtonType.TopFlightView:
                            flightConfig.type = FlightViewType.Top;
                            break;
                        
                        case MenuButtonType.SideFlightView:
                            flightConfig.type = FlightViewType.Side;
                            break;
                        
                        case MenuButtonType.AllFlightView:
                            flightConfig.type = FlightViewType.SideAndTop;
                            break;
                    }
                    // Flight-view buttons save here and again at the end, so the flight config is
                    // saved twice for them.
                    _repository.SaveFlightConfigModel(flightConfigModel);
                    
                    // The event carries the new view type's name as its string.
                    EventManager.Instance.InvokeString<OnFlightConfigChangedEvent>(flightConfig.type.ToString());
                }

                if (_standardDeviationButtons.Contains(model.ButtonType))
                {
                    switch (model.ButtonType)
                    {
                        case MenuButtonType.Deviation25:
                            flightConfig.standardDeviationMultiplier = StandardDeviation25Multiplier;
                            break;
                        
                        case MenuButtonType.Deviation50:
                            flightConfig.standardDeviationMultiplier = StandardDeviation50Multiplier;
                            
                            break;
                        
                        case MenuButtonType.Deviation75:
                            flightConfig.standardDeviationMultiplier = StandardDeviation75Multiplier;

                            break;
                    }
                    
                    // Two events are raised: one that carries the button's active flag, and then a
                    // plain one.
                    EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(model.IsActive);
                    EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
                }
                
                if (_flightViewSettingsButtons.Contains(model.ButtonType))
                {
                    switch (model.ButtonType)
                    {
                        case MenuButtonType.GridLabels:
                            flightConfig.gridLines = model.IsActive;
                            break;
                        
                        case MenuButtonType.DispersionCircles:
                            flightConfig.dispersionCircles = model.IsActive;
                            if (model.IsActive)
                            {
                                _actionHandler.SetCompareModeState(true);
                            }
                            break;
                        
                        case MenuButtonType.StandardDeviation:
                            flightConfig.standardDeviationEllipse = model.IsActive;
                            if (model.IsActive)
                            {
                                _actionHandler.SetCompareModeState(true);
                            }
                            break;
                    }

                    EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
                }
                
                // This final save runs for every model, even when no flight-config field changed.
                _repository.SaveFlightConfigModel(flightConfigModel);
            });
        }

        /// <summary>
        /// Resets the saved flight type to Top, then pushes the Top button's stored model through
        /// its subject so that listeners refresh. It does not change any button's IsActive.
        /// </summary>
        public void ResetFlightViewState()
        {
            _repository.GetFlightConfigModel().Subscribe(flightConfigModel =>
            {
                flightConfigModel.GetFlightConfig().type = FlightViewType.Top;
                
                _repository.SaveFlightConfigModel(flightConfigModel);
                
                _repository.GetObservableForButtonType(MenuButtonType.TopFlightView).OnNext(
                    _repository.ButtonModels[MenuButtonType.TopFlightView]);
            });
        }

        /// <summary>
        /// Applies a button's model to the configs without notifying the repository or firing
        /// OnModelChangeObservable, unlike OnModelChange.
        /// </summary>
        public void OnUpdateFlightViewData(RightMenuButtonControllerBase button)
        {
            UpdateDataBasedOnModel(button.Model);
        }
    }
}
