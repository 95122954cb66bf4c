/*
 * Drives the flight-view settings, all stored in a saved FlightConfig: grid lines, dispersion
 * circles, the standard-deviation ellipse with its 25/50/75 percent multiplier, and the choice of
 * top, side or combined view. Awake builds a key-to-view map, hooks every toggle, button and the
 * subscription-change event, then loads the config and pushes it into the controls. OnEnable
 * applies the current subscription tier. Handlers check ListenToEvents, so the setup's own writes
 * to the controls neither save nor broadcast. Real user changes update the config, write the model
 * through _saveLibrary and raise OnFlightConfigChangedEvent.
 */
using Zenlanix.Components.FlightView;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Logger = Zenlanix.Tools.Logger;
using EventManager = Zenlanix.EventSystem.EventManager;
using System;
using System.Collections.Generic;
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Repositories;

namespace Zenlanix.Saving.Components
{
    public class FlightConfigDataModelComponent : SaveDataModelComponent
    {
        [SerializeField]
        private Button _percentageShotsButton25;

        [SerializeField]
        private Button _percentageShotsButton50;

        [SerializeField]
        private Button _percentageShotsButton75;

        private FlightConfig _flightConfig;

        private FlightConfigDataModel _flightConfigDataModel;

        [SerializeField]
        private Image _normalDistribution;

        /// <summary>
        /// Indexed 0, 1 and 2 by the 25, 50 and 75 percent handlers, so the list needs at least
        /// three sprites in that order.
        /// </summary>
        [SerializeField]
        private List<Sprite> _percentageImages;

        private Map<string, FlightViewType> _flightViewTypeToString;

        [SerializeField]
        private SliderAnimationComponent _sliderComponent;

        [SerializeField]
        private Toggle _bothToggle;

        [SerializeField]
        private Toggle _topToggle;

        [SerializeField]
        private Toggle _sideToggle;

        [SerializeField]
        private Toggle _toggleGridLabelsAll;

        [SerializeField]
        private Toggle _toggleDispersionCirclesAll;

        [SerializeField]
        private Toggle _toggleStandardDeviationAll;

        private bool _isSilverOrBetter; // Silver, Gold, Platinum, Diamond
        private bool _isGoldOrBetter; // Gold, Platinum, Diamond

        /// <summary>
        /// _initializingFinished becomes true only after the first Initialize; _settingToggles is
        /// true only while SetToggles runs. ListenToEvents needs the first to be true and the
        /// second to be false.
        /// </summary>
        private bool _initializingFinished;
        private bool _settingToggles;

        /// <summary>
        /// Compared with == in SetToggles to choose the selected button; the 50 percent multiplier
        /// is the literal in HandleStandardDeviation50Pressed.
        /// </summary>
        private const float StandardDeviation25Multiplier = 0.319f;
        private const float StandardDeviation75Multiplier = 1.15f;

        /// <summary>
        /// Keys of _flightViewTypeToString; All maps to the combined SideAndTop view.
        /// </summary>
        private const string AllKey = "All";
        private const string SideKey = "Side";
        private const string TopKey = "Top";

        /// <summary>
        /// The dispersion-circle and ellipse handlers read IsCompareModeOn from this source and
        /// ignore changes while it is false.
        /// </summary>
        private IGenericSessionDataSource _sessionDataSource;

        /// <summary>
        /// Conducts dependency injection using zenject
        /// </summary>
        [Inject]
        private void Inject(IGenericSessionDataSource sessionDataSource)
        {
            _sessionDataSource = sessionDataSource;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        protected override void Awake()
        {
            // Built before base.Awake and Initialize, so the map already exists when they run.
            _flightViewTypeToString = new Map<string, FlightViewType>();
            _flightViewTypeToString.Add(AllKey, FlightViewType.SideAndTop);
            _flightViewTypeToString.Add(SideKey, FlightViewType.Side);
            _flightViewTypeToString.Add(TopKey, FlightViewType.Top);
            base.Awake();
            // Subscribing before Initialize means the setup's isOn assignments reach the handlers;
            // ListenToEvents is what stops those calls from saving.
            Subscribe();
            Initialize();
        }

        /// <summary>
        /// Toggles depending on logged in users subscription-level
        /// </summary>
        private void OnEnable()
        {
            // Awake has already loaded the config by now; this reapplies the subscription tier on
            // every enable.
            SetSubscriptionLevel(ServiceLocator.Instance.SubscriptionManager.GetSubscriptionLevel());
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }

        public override void Initialize()
        {
            // Only the first call loads. _initializingFinished is set even when SetUpDataModel
            // caught an error; in that case the handlers that test the model still return early,
            // because the model is null.
            if(_flightConfigDataModel != null) { return; }
            SetUpDataModel();
            _initializingFinished = true;
        }

        /// <summary>
        /// True only after the first load is done and while SetToggles is not running.
        /// </summary>
        private bool ListenToEvents()
        {
            
            return _initializingFinished && !_settingToggles;
        }

        private void Subscribe()
        {
            _toggleGridLabelsAll.onValueChanged.AddListener(HandleOnToggleGridLines);
            _toggleDispersionCirclesAll.onValueChanged.AddListener(HandleOnToggleDispersionCircles);
            _toggleStandardDeviationAll.onValueChanged.AddListener(HandleStandardDeviationToggle);
            _percentageShotsButton25.onClick.AddListener(HandleStandardDeviation25Pressed);
            _percentageShotsButton50.onClick.AddListener(HandleStandardDeviation50Pressed);
            _percentageShotsButton75.onClick.AddListener(HandleStandardDeviation75Pressed);
            _bothToggle.onValueChanged.AddListener(OnSelectAllViews);
            _topToggle.onValueChanged.AddListener(OnSelectTopViews);
            _sideToggle.onValueChanged.AddListener(OnSelectSideViews);
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += SetSubscriptionLevel;
        }

        private void Unsubscribe()
        {
            // RemoveAllListeners drops every listener added at runtime to these controls, not only
            // the ones Subscribe added.
            _toggleGridLabelsAll.onValueChanged.RemoveAllListeners();
            _toggleDispersionCirclesAll.onValueChanged.RemoveAllListeners();
            _toggleStandardDeviationAll.onValueChanged.RemoveAllListeners();
            _percentageShotsButton25.onClick.RemoveAllListeners();
            _percentageShotsButton50.onClick.RemoveAllListeners();
            _percentageShotsButton75.onClick.RemoveAllListeners();
            _bothToggle.onValueChanged.RemoveAllListeners();
            _topToggle.onValueChanged.RemoveAllListeners();
            _sideToggle.onValueChanged.RemoveAllListeners();
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= SetSubscriptionLevel;
        }

        private void SetUpDataModel()
        {
            if(_flightConfigDataModel != null) { return; }
            
            try
            {
                if (saveDataModel == null)
                {
                    TryGetSaveDataModel(); // Gets the correct data model for the name provided
                }

                // A model of another type casts to null, the next line throws, and the catch only
                // logs a warning, so the controls keep their scene state.
                _flightConfigDataModel = this.saveDataModel as FlightConfigDataModel; // Gets data model and set flightConfig
                _flightConfig = _flightConfigDataModel.GetFlightConfig();

                // Runs while _initializingFinished is still false, so nothing set here is saved;
                // the two events then announce the stored tracer flag and view type.
                SetToggles();
                SetSelected(_flightConfig.type);
                EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(_flightConfig.tracers); 
                EventManager.Instance.InvokeString<OnFlightConfigChangedEvent>(_flightConfig.type.ToString()); 
            }
            catch(Exception ex)
            {
                Logger.LogWarning(ex);
            }
        }

        private void SetToggles()
        {
            // While this flag is set, every handler reached through control changes or the direct
            // calls below returns before saving.
            _settingToggles = true;

            _toggleGridLabelsAll.isOn = _flightConfig.gridLines;

            SetLockableToggles(_isSilverOrBetter, _isGoldOrBetter);

            // The stored multiplier must equal a constant exactly. Example: 1.15 selects the 75
            // percent sprite and slider position. A value such as 0.5 matches neither constant and
            // shows 50 percent, but saving is blocked here, so the stored 0.5 is left unchanged.
            if(_flightConfig.standardDeviationMultiplier == StandardDeviation25Multiplier)
            {
                HandleStandardDeviation25Pressed();
                _sliderComponent.AnimateSlider(_percentageShotsButton25);

            }
            else if (_flightConfig.standardDeviationMultiplier == StandardDeviation75Multiplier)
            {
                HandleStandardDeviation75Pressed();
                _sliderComponent.GetComponent<SliderAnimationComponent>().AnimateSlider(_percentageShotsButton75);
            }
            else
            {//defaults to 50% because it is robust to any valid standard deviation multiplier
                HandleStandardDeviation50Pressed();
                _sliderComponent.GetComponent<SliderAnimationComponent>().AnimateSlider(_percentageShotsButton50);
            }
            
            _settingToggles = false;
        }

        private void SetSubscriptionLevel(SubscriptionLevel subscription)
        {
            // Relies on SubscriptionLevel being ordered by tier, so Silver or any higher value
            // passes the first test.
            _isSilverOrBetter = subscription >= SubscriptionLevel.Silver;
            _isGoldOrBetter = subscription >=SubscriptionLevel.Gold;
            SetLockableToggles(_isSilverOrBetter, _isGoldOrBetter);
        }

        private void SetLockableToggles(bool isSilverOrBetter, bool isGoldOrBetter)
        {
            // A feature shows as on only if the tier allows it and the config has it on. For
            // example, a saved dispersionCircles of true with a tier below Silver shows the toggle
            // off.
            bool isDispersionCirclesOn = isSilverOrBetter && _flightConfig.dispersionCircles;
            bool isStandardDeviationEllipseOn = isGoldOrBetter && _flightConfig.standardDeviationEllipse;

            _toggleDispersionCirclesAll.isOn = isDispersionCirclesOn;
            _toggleStandardDeviationAll.isOn = isStandardDeviationEllipseOn;

            // Setting isOn raises onValueChanged only when the value changes, so the handlers are
            // also called directly. After initialization and with compare mode on, a tier drop
            // therefore writes false into the saved flags.
            HandleOnToggleDispersionCircles(isDispersionCirclesOn);
            HandleStandardDeviationToggle(isStandardDeviationEllipseOn);
        }

        private void HandleOnToggleGridLines(bool value)
        {
            if (!ListenToEvents() || !_flightConfigDataModel) { return; }
            _flightConfig.gridLines = value;
            _saveLibrary.WriteJson(_flightConfigDataModel);
            EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(value);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
        }

        private void HandleOnToggleDispersionCircles(bool value)
        {
            // Outside compare mode the saved flag is left as it was, even though the toggle itself
            // moves.
            if (!ListenToEvents() || !_flightConfigDataModel || !_sessionDataSource.IsCompareModeOn) { return; }

            _flightConfig.dispersionCircles = value;
            _saveLibrary.WriteJson(_flightConfigDataModel);
            EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(value);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
        }

        private void HandleStandardDeviationToggle(bool value)
        {
            if (!ListenToEvents() || !_flightConfigDataModel || !_sessionDataSource.IsCompareModeOn) { return; }

            _flightConfig.standardDeviationEllipse = value;
            _saveLibrary.WriteJson(_flightConfigDataModel);
            EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(value);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
        }

        private void HandleStandardDeviation25Pressed()
        {
            StandardDeviationMultiplierChange(StandardDeviation25Multiplier);
            _normalDistribution.sprite = _percentageImages[0];
        }

        private void HandleStandardDeviation50Pressed()
        {
            // The 50 percent button sets 0.674; SetToggles also shows this option for any stored
            // value that matches neither constant.
            StandardDeviationMultiplierChange(0.674f);
            _normalDistribution.sprite = _percentageImages[1];
        }

        private void HandleStandardDeviation75Pressed()
        {
            StandardDeviationMultiplierChange(StandardDeviation75Multiplier);
            _normalDistribution.sprite = _percentageImages[2];
        }

        private void StandardDeviationMultiplierChange(float value)
        {
            // The callers swap the sprite even when this returns early, so the image can change
            // without the value being saved.
            if (!ListenToEvents() || !_flightConfigDataModel) { return; }
            _flightConfig.standardDeviationMultiplier = value;
            _saveLibrary.WriteJson(_flightConfigDataModel);
            // Always sends true with the bool event; the toggle handlers send their new value
            // instead.
            EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(true);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
        }

        /// <summary>
        /// Has no ListenToEvents or model check, so it saves whenever a view toggle turns on.
        /// </summary>
        private void OnSelectViewEvent(FlightViewType viewType)
        {
            SetSelected(viewType);
            _flightConfig.type = viewType;
            _saveLibrary.WriteJson(_flightConfigDataModel);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
            EventManager.Instance.InvokeString<OnFlightConfigChangedEvent>(_flightConfig.type.ToString());
        }

        private void SetSelected(FlightViewType viewType)
        {
            switch(viewType)
            {
                case FlightViewType.Top:
                    // SetIsOnWithoutNotify changes the toggle without calling the OnSelect*Views
                    // handlers, so selecting a view cannot loop back into OnSelectViewEvent. View
                    // types other than these three leave the toggles untouched.
                    _topToggle.SetIsOnWithoutNotify(true);
                    break;

                case FlightViewType.Side:
                    _sideToggle.SetIsOnWithoutNotify(true);
                    break;

                case FlightViewType.SideAndTop:
                    _bothToggle.SetIsOnWithoutNotify(true);
                    break;
            }
        }
        
        /// <summary>
        /// Used to select All views
        /// </summary>
        /// <param name="isOn">Selects All views</param>
        private void OnSelectAllViews(bool isOn)
        {
            // Turning a toggle off does nothing; the view changes only for the toggle that becomes
            // on.
            if (isOn)
            {
                OnSelectViewEvent(FlightViewType.SideAndTop);
            }
        }

        /// <summary>
        /// Used to select Top views
        /// </summary>
        /// <param name="isOn">Selects Top views</param>
        private void OnSelectTopViews(bool isOn)
        {
            if (isOn)
            {
                OnSelectViewEvent(FlightViewType.Top);
            }
        }

        /// <summary>
        /// Used to select SIde views
        /// </summary>
        /// <param name="isOn">Selects Side views</param>
        private void OnSelectSideViews(bool isOn)
        {
            if (isOn)
            {
                OnSelectViewEvent(FlightViewType.Side);
            }
        }
    }
}
