/*
 * Drives the target-mode setup panel, where the user picks a target distance (one value for static
 * mode, a min–max range for random mode), a target size as a percentage of that distance, and
 * carry or total scoring. Widget callbacks wired in Awake feed OnDistanceChanged and
 * OnRadiusChanged, which redraw the labels and scale the green-circle graphics. Apply packs the
 * settings into a TargetModeSessionData event, and Cancel, Close or the background overlay turns
 * target mode off on the active shot group. If SetValues runs before Start it loads an existing
 * target; otherwise Start resets the panel to its defaults.
 */
using FSXMath;
using Zenject;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;
using UniRx;
using Zenlanix.UnitDisplay;
using DataSystem;
using Zenlanix.Global;
using Zenlanix.Saving;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.UiManagment.Pages;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Components.TargetPractice
{
    public class TargetModeEditTargetMenuController : MonoBehaviour, IPageComponent
    {

        [SerializeField] private Button _cancelButton;                              //Cancel Button
        [SerializeField] private Button _closeButton;                    //Close Button
        [SerializeField] private Button _applyButton;                    //Apply Button
        [SerializeField] private Button _backgroundOverlayButton;     //Background Overlay Button
        [SerializeField] private Button _hardDifficultyButton;  //Hard Difficulty Preset Button
        [SerializeField] private Button _mediumDifficultyButton;   //Medium Difficult Preset Button
        [SerializeField] private Button _easyDifficultyButton;  //Easy Difficulty Preset Button
        [SerializeField] private Button _informationButton;            //Information Button

        [SerializeField] private Slider _targetRadiusSlider;                        //Target Radius Slider
        [SerializeField] private Slider _targetDistanceSlider;                      //Target Distance Slider
        [SerializeField] private DoubleSlider _doubleSlider;                 //Target Distance Double Slider

        [SerializeField] private Toggle _carryToggle;                               //Carry Toggle Button
        [SerializeField] private Toggle _totalToggle;                               //Total Toggle Button
        [SerializeField] private Toggle _staticToggle;                              //Static Toggle Button
        [SerializeField] private Toggle _randomToggle;                              //Random Toggle Button

        [SerializeField] private TMP_Text _targetRadiusText;                        //Target Radius Text
        [SerializeField] private TMP_Text _targetDistanceText;                      //Target Distance Text
        [SerializeField] private TMP_Text _minDistanceText;                         //Min Distance Text
        [SerializeField] private TMP_Text _maxDistanceText;                         //Max Distance Text

        [SerializeField] private RectTransform _greenCircle;                 //Green Circle Target
        [SerializeField] private RectTransform _randomGreenCircle;           //Random Green Circle Target
        [SerializeField] private RectTransform _panelRect;                   //The target mode panel
        [SerializeField] private RectTransform _toggleAnimatedBackground;    //Toggle Animated Background
        [SerializeField] private RectTransform _randomTargetFlag;            //Random Target Flag

        [SerializeField] private GameObject _distanceSliderPanel;            //Distance Slider Panel
        [SerializeField] private GameObject _randomDistanceSliderPanel;      //Random Distance Slider Panel
        [SerializeField] private GameObject _staticDrivingRange;             //Static Driving Range
        [SerializeField] private GameObject _randomModeDrivingRange;         //Random Driving Range

        [SerializeField] private Image _topLineMaskImage;                    //Mask image for target mode line
        [SerializeField] private Image _bottomLineMaskImage;                 //Mask image for target mode line

        public bool IsCarryMode { get => _isCarryMode; private set => _isCarryMode = value; }
        private UnitDisplaySettings _unitDisplaySettings;
        private bool _isCarryMode;
        private bool _isEditingExisting;

        /// <summary>
        /// X offset applied in Start so the panel is not covered when the shot tree is expanded.
        /// </summary>
        private const int PanelXPositionOffset = 200;
        private const int RandomTargetDistanceDefaultMaxValue = 100;
        private const int DefaultDistanceValue = 50;
        /// <summary>
        /// Upper bound on the computed radius, picked by ClampValueToRangeWidth from the selected
        /// unit system.
        /// </summary>
        private const float MaxRadiusYards = 39;
        private const float MaxRadiusMeters = 32.9184f;
        /// <summary>
        /// Preset fractions of the radius slider's range: hard uses the minimum, medium the
        /// midpoint, easy the maximum.
        /// </summary>
        private const float MinimumPercent = 0f;
        private const float MediumPercent = 0.5f;
        private const float HighPercent = 1f;
        private const float MinimumTargetDistanceDefaultValue = 50;
        /// <summary>
        /// Fractions of the line mask fill kept at the bottom and top ends, so the random-range
        /// line maps only onto the part of the image between them.
        /// </summary>
        private const float MinValueOffset = 0.259f;
        private const float MaxValueOffset = 0.147f;
        private const float AnimationDuration = 0.5f;
        /// <summary>
        /// Anchored X positions the toggle background slides between: the first for static mode,
        /// the second for random mode.
        /// </summary>
        private const float MinToggleAnimationPosition = 9;
        private const float MaxToggleAnimationPosition = 255;
        /// <summary>
        /// Height in panel units that the random-target flag moves across as the range midpoint
        /// goes from the slider minimum to its maximum.
        /// </summary>
        private const float TargetPositionMaxValue = 230;

        /// <summary>
        /// TextMeshPro rich-text tags wrapped around the numbers in the distance and radius labels.
        /// </summary>
        private const string SizeStartTag = "<size=18>";
        private const string RadiusSizeStartTag = "<size=22>";
        private const string ColorStartTag = "<color=#608397>";
        private const string ColorEndTag = "</color>";
        private const string SizeEndTag = "</size>";
        private const string TargetRadiusLabel = "Target Size";
        private const string TargetSizeDescription = "TARGET SIZE DESCRIPTION";
        private const string ColorSettingsTag = " <size=14><color=#608397> ";
        private const string ColorSettingsTagEnd = "</color></size>";

        private IUiManager _uiManager;
        private DataSystemFacade _dataSystemFacade;
        private SegmentAnalytics.AnalyticsCoordinator _analyticsCoordinator;
        private IShotGroupControllerActionHandler _shotGroupControllerActionHandler;

        /// <summary>
        /// Zenject method injection; it runs before Awake's handlers can fire, so those handlers
        /// can rely on the UI manager, data facade, analytics and shot-group handler being set.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager, DataSystemFacade dataSystemFacade, SegmentAnalytics.AnalyticsCoordinator analyticsCoordinator, IShotGroupControllerActionHandler shotGroupControllerActionHandler)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
            _analyticsCoordinator = analyticsCoordinator;
            _shotGroupControllerActionHandler = shotGroupControllerActionHandler;
        }

        /// <summary>
        /// Editor-time check that reports serialized references left empty in the inspector.
        /// </summary>
        protected void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true);
        }

        /// <summary>
        /// Subscribes every button, toggle and slider to its handler. AddTo(this) ties each
        /// subscription to this object's lifetime, so nothing has to be removed by hand.
        /// </summary>
        private void Awake()
        {
            _unitDisplaySettings = ServiceLocator.Instance.UnitDisplaySettings;

            // Close uses the same handler as the background overlay, so both turn target mode off
            // rather than only hiding the panel.
            _closeButton.OnClickAsObservable()
                .Subscribe(new Action(OnBackgroundOverlayClick))
                .AddTo(this);
            _carryToggle.OnValueChangedAsObservable()
                .Subscribe(new Action<bool>(OnCarryToggleClick))
                .AddTo(this);
            _totalToggle.OnValueChangedAsObservable()
                .Subscribe(new Action<bool>(OnTotalToggleClick))
                .AddTo(this);
            _staticToggle.OnValueChangedAsObservable()
                .Subscribe(new Action<bool>(OnStaticToggleClick))
                .AddTo(this);
            _randomToggle.OnValueChangedAsObservable()
                .Subscribe(new Action<bool>(OnRandomToggleClick))
                .AddTo(this);
            _cancelButton.OnClickAsObservable().
                Subscribe(new Action(OnCancelClick))
                .AddTo(this);
            _applyButton.OnClickAsObservable()
                .Subscribe(new Action(OnApplyClick))
                .AddTo(this);
            _backgroundOverlayButton.OnClickAsObservable()
                .Subscribe(new Action(OnBackgroundOverlayClick))
                .AddTo(this);
            _hardDifficultyButton.OnClickAsObservable()
                .Subscribe(new Action(OnHardDifficultyButtonClick))
                .AddTo(this);
            _mediumDifficultyButton.OnClickAsObservable()
                .Subscribe(new Action(OnMediumDifficultyButtonClick))
                .AddTo(this);
            _easyDifficultyButton.OnClickAsObservable()
                .Subscribe(new Action(OnEasyDifficultyButtonClick))
                .AddTo(this);
            _informationButton.OnClickAsObservable()
                .Subscribe(new Action(OnInfoButtonClicked))
                .AddTo(this);
            _targetRadiusSlider.OnValueChangedAsObservable()
                .Subscribe(new Action<float>(OnRadiusChanged))
                .AddTo(this);
            _targetDistanceSlider.OnValueChangedAsObservable()
                .Subscribe(new Action<float>(OnDistanceChanged))
                .AddTo(this);

            // When the random-target feature is off, the random toggle is hidden, so the panel can
            // only be used in static mode.
            if (!FeatureFlagController.EnableRandomTargetMode) 
            {
                _randomToggle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs after SetValues when an existing target is being edited, so the reset to defaults
        /// happens only for a new target.
        /// </summary>
        private void Start()
        {
            // The cast result is used without a null check, so the layout save model must exist
            // under this GUID.
            var layoutConfigData = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.LayoutConfigDataModelGuid) 
                                   as LayoutConfigDataModel;
            var isShotTreeExpanded = layoutConfigData.shotTreeExpanded;

            if (isShotTreeExpanded)
            {
                _panelRect.anchoredPosition = new Vector2(PanelXPositionOffset, _panelRect.anchoredPosition.y);
            }

            if (_isEditingExisting == false)
            {
                ResetInputFields();

                SetDefaultRandomValues();
            }
        }

        /// <summary>
        /// IsCarryMode is read back from the toggle because the toggle handlers only update it when
        /// a toggle changes.
        /// </summary>
        private void OnEnable()
        {
            IsCarryMode = _carryToggle.isOn == true ? true : false;
            _doubleSlider.OnValueChanged.AddListener(SetBottomAndTopMaskRandomTargetMode);
            // While the panel is enabled, an OnTargetModeStart event also publishes the current
            // panel settings through SetTargetModeCurrentSessionData.
            EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent += SetTargetModeCurrentSessionData;
            _uiManager.OnShowComponentView("TargetModePanel");
        }

        /// <summary>
        /// Undoes exactly the subscriptions made in OnEnable, so a panel that is hidden and shown
        /// again does not get duplicate handlers.
        /// </summary>
        private void OnDisable()
        {
            _doubleSlider.OnValueChanged.RemoveListener(SetBottomAndTopMaskRandomTargetMode);
            EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent -= SetTargetModeCurrentSessionData;
            _uiManager.OnHideComponentView("TargetModePanel");
        }

        /// <summary>
        /// Returns this component's own GameObject as the page object.
        /// </summary>
        public GameObject GetPage()
        {
            return gameObject;
        }

        /// <summary>
        /// Loads an existing target into the widgets. Distances arrive in meters and are converted
        /// to yards for the sliders when imperial units are selected.
        /// </summary>
        public void SetValues(TargetModeUiData values)
        {
            _isEditingExisting = true;

            if (values != null)
            {
                _targetDistanceSlider.value = _unitDisplaySettings.IsDistanceMetric() 
                    ? values.Distance : UnitConversion.M2YDS(values.Distance);
                // The radius is stored as a percentage of the distance: radius 5 at distance 100
                // gives slider value 5. Radius and distance are both in meters here, so the ratio
                // does not depend on units.
                _targetRadiusSlider.value = (values.Radius * 100) / values.Distance;

                // Setting the toggles fires their change handlers, so the carry/total and
                // static/random events and panel swaps happen as a side effect.
                _carryToggle.isOn = values.IsCarryMode;
                _totalToggle.isOn = !values.IsCarryMode;

                _staticToggle.isOn = values.IsStaticMode;
                _randomToggle.isOn = !values.IsStaticMode;

                // The double slider's upper value is the target distance slider value just set, so
                // the random range ends at the stored target distance.
                _doubleSlider.SetValues(
                    _unitDisplaySettings.IsDistanceMetric() ? values.MinDistance : UnitConversion.M2YDS(values.MinDistance),
                    _targetDistanceSlider.value);

                // Called directly so the labels and circle scale match the loaded values even if
                // setting the slider did not fire a change.
                OnDistanceChanged(_targetDistanceSlider.value);
            }
        }

        #region Events

        #region Buttons

        private void OnCancelClick()
        {
            DisableTargetMode();
        }

        /// <summary>
        /// Publishes the session data first, then raises the no-payload OnTargetModeDistanceSet
        /// event, then reads the manager's target data for the "Target Added" analytics. The page
        /// is destroyed last.
        /// </summary>
        private void OnApplyClick()
        {
            SetTargetModeCurrentSessionData();

            EventManager.Instance.Invoke<OnTargetModeDistanceSet>();

            var targetData = ServiceLocator.Instance.TargetModeManager.TargetData;
            _analyticsCoordinator.TrackAnalytics(SegmentAnalytics.AnalyticsCoordinator.TrackingMethod.Track, "Target Added - Pro", new AnalyticsTrackTargetToggledData()
            {
                distance = (int)targetData.targetDistance,
                score_type = targetData.CarryMode,
                size = (int)targetData.targetRadius
            });
            DeactivateEditTargetMenu();
        }

        private void OnBackgroundOverlayClick()
        {
            DisableTargetMode();
        }

        private void OnHardDifficultyButtonClick()
        {
            SetTargetRadiusDifficultySliderValue(MinimumPercent);
        }

        private void OnMediumDifficultyButtonClick()
        {
            SetTargetRadiusDifficultySliderValue(MediumPercent);
        }

        private void OnEasyDifficultyButtonClick()
        {
            SetTargetRadiusDifficultySliderValue(HighPercent);
        }

        #endregion
        #region Toggles

        /// <summary>
        /// Acts only when this toggle turns on. Being switched off does nothing here, and the
        /// assignment inside the call both stores the mode and sends it as the event value.
        /// </summary>
        private void OnCarryToggleClick(bool value)
        {
            if (value == true)
            {
                EventManager.Instance.InvokeBool<OnTargetModeCarryTotalChanged>(IsCarryMode = true);
            }
        }

        private void OnTotalToggleClick(bool value)
        {
            if (value == true)
            {
                EventManager.Instance.InvokeBool<OnTargetModeCarryTotalChanged>(IsCarryMode = false);
            }
        }

        /// <summary>
        /// Switching to static shows the single distance slider and the static driving range, hides
        /// the random ones, and recomputes the radius label for the new mode.
        /// </summary>
        private void OnStaticToggleClick(bool value)
        {
            if (value == true)
            {
                EventManager.Instance.InvokeBool<OnTargetModeStaticRandomModeChanged>(_staticToggle.isOn);
                StaticRandomToggleAnimation(_staticToggle.isOn);
                _randomDistanceSliderPanel.SetActive(_staticToggle.isOn == true ? false : true);
                _distanceSliderPanel.SetActive(_staticToggle.isOn == true ? true : false);
                _staticDrivingRange.SetActive(_staticToggle.isOn == true ? true : false);
                _randomModeDrivingRange.SetActive(_staticToggle.isOn == true ? false : true);
                OnRadiusChanged(_targetRadiusSlider.value);
            }
        }

        /// <summary>
        /// The animation is driven by the static toggle's state, so while static is off the
        /// background slides to the random position.
        /// </summary>
        private void OnRandomToggleClick(bool value)
        {
            if (value == true)
            {
                EventManager.Instance.InvokeBool<OnTargetModeStaticRandomModeChanged>(_randomToggle.isOn);
                StaticRandomToggleAnimation(_staticToggle.isOn);
                _randomDistanceSliderPanel.SetActive(_randomToggle.isOn == true ? true : false);
                _distanceSliderPanel.SetActive(_randomToggle.isOn == true ? false : true);
                _staticDrivingRange.SetActive(_randomToggle.isOn == true ? false : true);
                _randomModeDrivingRange.SetActive(_randomToggle.isOn == true ? true : false);
                OnRadiusChanged(_targetRadiusSlider.value);
            }
        }

        #endregion

        #endregion


        #region Functions


        /// <summary>
        /// Converts a displayed slider value to meters: yards are converted when the unit system is
        /// imperial, and any other value is returned unchanged.
        /// </summary>
        private float ForceMetric(float value)
        {
            var valueToReturn = value;
            if (ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial)
            {
                return UnitConversion.YDS2M(value);
            }
            return valueToReturn;

        }

        /// <summary>
        /// Builds the session data in meters. Static mode uses the distance slider with a fixed
        /// minimum of 50. Random mode uses the double slider's two ends.
        /// </summary>
        private void SetTargetModeCurrentSessionData()
        {
            var maxDistance = _staticToggle.isOn == true ? ForceMetric(_targetDistanceSlider.value) : ForceMetric(_doubleSlider.MaxValue);
            var minDistance = _staticToggle.isOn == true ? ForceMetric(MinimumTargetDistanceDefaultValue) : ForceMetric(_doubleSlider.MinValue);
            var percentRadius = _targetRadiusSlider.value;
            // For example, 5 percent of 150 m gives 7.5 m. Values above the limit for the current
            // unit system are capped.
            var actualRadius = ClampValueToRangeWidth((percentRadius / 100) * maxDistance);

            TargetModeSessionData targetModeSessionData = new TargetModeSessionData
            {
                isCarryMode = IsCarryMode,
                isStaticMode = _staticToggle.isOn,
                targetDistance = maxDistance,
                minimumTargetDistance = minDistance,
                targetRadius = actualRadius,
                targetRadiusPercentage = percentRadius
            };
            // Sent as an object event so listeners receive the full settings. Apply and
            // OnTargetModeStart are the two callers.
            EventManager.Instance.InvokeObject<OnTargetModeDistanceSet>(targetModeSessionData);
        }

        /// <summary>
        /// Maps a 0–1 fraction onto the slider's range. For example, with a range of 2 to 10 and
        /// 0.5, the result is 2 + 8 × 0.5 = 6. Setting the value fires OnRadiusChanged through the
        /// Awake subscription.
        /// </summary>
        private void SetTargetRadiusDifficultySliderValue(float percent)
        {
            _targetRadiusSlider.value = ((_targetRadiusSlider.maxValue - _targetRadiusSlider.minValue) * percent) + _targetRadiusSlider.minValue;
        }

        /// <summary>
        /// Destroying the page through the UI manager disables this component, and that runs
        /// OnDisable's cleanup.
        /// </summary>
        private void DeactivateEditTargetMenu()
        {
            _uiManager.DestroyPage<TargetModeMenuPage>();
            Logger.Log("Disabling Edit Target Menu");
        }

        /// <summary>
        /// Caps the value at the constant for the selected unit system. Values at or below the cap,
        /// including negatives, are returned as they are.
        /// </summary>
        private float ClampValueToRangeWidth(float value)
        {
            var currentUnits = _unitDisplaySettings.SelectedDistanceUnits;

            var maxValue = 0f;

            if (currentUnits == UnitSystem.Imperial)
            {
                maxValue = MaxRadiusYards;
            }
            else
            {
                maxValue = MaxRadiusMeters;
            }

            if (value > maxValue)
                value = maxValue;

            return value;
        }

        /// <summary>
        /// Defaults for a new target: distance 50 in the current display units, then the medium
        /// size preset.
        /// </summary>
        private void ResetInputFields()
        {
            _targetDistanceSlider.value = MinimumTargetDistanceDefaultValue;
            OnDistanceChanged(MinimumTargetDistanceDefaultValue);

            OnMediumDifficultyButtonClick();
        }

        #endregion

        #region UpdateText

        /// <summary>
        /// The incoming value is shown rounded to a whole number with the unit label. The radius
        /// label is then rebuilt because it depends on the distance.
        /// </summary>
        private void OnDistanceChanged(float value)
        {
            var units = _unitDisplaySettings.GetDistanceUnitsString(_unitDisplaySettings.IsDistanceMetric() ? DistanceUnits.M : DistanceUnits.YDS);
            _targetDistanceText.text = SizeStartTag + value.ToString("0") + SizeEndTag + " " + LanguageProcessor.GetString(units);
            // OnRadiusChanged takes the radius percentage from the slider itself, so the argument
            // passed here has no effect on the result.
            OnRadiusChanged(float.MinValue);
        }

        /// <summary>
        /// Turns the size percentage into a displayed radius. Static: 5 percent of 120 gives "6".
        /// Random: the range 50 to 100 at 10 percent gives "5 - 10", the radius at each end of the
        /// range.
        /// </summary>
        private void OnRadiusChanged(float value)
        {
            float maxDistance = 0f;
            float minDistance = 0f;
            float percentRadius = _targetRadiusSlider.value;

            // In static mode minDistance stays 0 because the label shows a single number.
            if (_staticToggle.isOn == true)
            {
                maxDistance = _targetDistanceSlider.value;
            }
            else
            {
                maxDistance = _doubleSlider.MaxValue;
                minDistance = (_doubleSlider.MinValue * percentRadius) / 100;
                minDistance = (float)Math.Round(minDistance, 1);
            }

            float radius = (maxDistance * percentRadius) / 100;
            radius = (float)Math.Round(radius, 1);

            string radiusValues = _staticToggle.isOn == true ? radius.ToString("0") : minDistance.ToString("0") + " - " + radius.ToString("0");

            string units = _unitDisplaySettings.GetDistanceUnitsString(_unitDisplaySettings.IsDistanceMetric() ? DistanceUnits.M : DistanceUnits.YDS);
            _targetRadiusText.text = LanguageProcessor.GetString(TargetRadiusLabel)
                + " " + RadiusSizeStartTag + ColorStartTag + radiusValues + ColorEndTag + SizeEndTag + " " + LanguageProcessor.GetString(units);

            UpdateFlagAndGreenPosition();
        }

        /// <summary>
        /// Scales both circle graphics by how far the radius slider is toward its maximum. For
        /// example, value 10 on a slider with a maximum of 20 gives scale 0.5.
        /// </summary>
        private void UpdateFlagAndGreenPosition()
        {
            float value = _targetRadiusSlider.value;
            float scale = value / _targetRadiusSlider.maxValue;

            // If the circle reference is not yet set, the scale is applied later by watching the
            // field for a change, using the scale computed now.
            if(_greenCircle == null)
            {
                this.ObserveEveryValueChanged(x => _greenCircle).Subscribe(instance =>
                {
                    if (instance == null)
                    {
                        return;
                    }

                    _greenCircle.localScale = new Vector3(scale, scale, scale);
                    // Without a random circle only the main circle is scaled.
                    if (_randomGreenCircle == null)
                    {
                        _greenCircle.localScale = new Vector3(scale, scale, scale);
                        return;
                    }
                    _randomGreenCircle.localScale = new Vector3(scale, scale, scale);
                });
                return;
            }

            _greenCircle.localScale = new Vector3(scale, scale, scale);
            if (_randomGreenCircle == null)
            {
                _greenCircle.localScale = new Vector3(scale, scale, scale);
                return;
            }
            _randomGreenCircle.localScale = new Vector3(scale, scale, scale);
        }

        #endregion UpdateText

        #region Information Popup

        /// <summary>
        /// Opens a simple popup whose title and body come from the language lookup of the two text
        /// keys.
        /// </summary>
        private void OnInfoButtonClicked()
        {
            _uiManager.CreatePage<InformationPopupSimple>().SetMessageData(LanguageProcessor.GetString(TargetRadiusLabel),
            LanguageProcessor.GetString(TargetSizeDescription));
        }
        #endregion Information Popup

        #region Animations
        /// <summary>
        /// Tweens the toggle's sliding background over half a second to the static or random
        /// position.
        /// </summary>
        private void StaticRandomToggleAnimation(bool isStatic)
        {
            _toggleAnimatedBackground.DOAnchorPosX(isStatic == true ? 
                MinToggleAnimationPosition : MaxToggleAnimationPosition, AnimationDuration);
        }
        #endregion

        #region RandomTargetMode
        /// <summary>
        /// Called by the double slider whenever its range changes. It fills the two line masks so
        /// the highlighted line covers the chosen range, then moves the flag and refreshes the
        /// radius and range labels.
        /// </summary>
        private void SetBottomAndTopMaskRandomTargetMode(float currentMinValue, float currentMaxValue)
        {
            // Fill fraction per distance unit, using the part of the image between the two
            // offsets. For example, if the distance slider spans 0 to 200, this is 0.594 / 200 =
            // 0.00297. A range of 50 to 100 then gives a bottom fill of 0.259 + 0.1485 = 0.4075
            // and a top fill of 0.741 − 0.297 = 0.444.
            var lineValue = (1f - MinValueOffset - MaxValueOffset) / (_targetDistanceSlider.maxValue - _targetDistanceSlider.minValue);
            _bottomLineMaskImage.fillAmount = MinValueOffset + lineValue * (currentMinValue - _targetDistanceSlider.minValue);
            _topLineMaskImage.fillAmount = (1f - MinValueOffset) - (lineValue * (currentMaxValue - _targetDistanceSlider.minValue));
            
            UpdateFlagAndGreenPosition();
            SetRandomTargetFlagIcon();
            OnRadiusChanged(_targetRadiusSlider.value);
            UpdateDoubleSliderDistance(currentMinValue, currentMaxValue);
        }

        /// <summary>
        /// Places the flag at the midpoint of the random range, scaled to the panel height. For
        /// example, a range of 50 to 100 on a 0 to 200 slider gives 75 / 200 × 230 = 86.25.
        /// </summary>
        private void SetRandomTargetFlagIcon()
        {
            var sliderRange = _targetDistanceSlider.maxValue - _targetDistanceSlider.minValue;
            var newYPosition = ((_doubleSlider.MaxValue + _doubleSlider.MinValue) / 2 - _targetDistanceSlider.minValue) / sliderRange * TargetPositionMaxValue;
            _randomTargetFlag.anchoredPosition = new Vector2(_randomTargetFlag.anchoredPosition.x, newYPosition);
        }

        /// <summary>
        /// Initial random range of 50 to 100 in the current display units, applied only for a new
        /// target.
        /// </summary>
        private void SetDefaultRandomValues()
        {
            _doubleSlider.SetValues(MinimumTargetDistanceDefaultValue, RandomTargetDistanceDefaultMaxValue);
        }
        /// <summary>
        /// Writes each end of the range as a whole number followed by the smaller, colored unit
        /// label.
        /// </summary>
        private void UpdateDoubleSliderDistance(float minValue, float maxValue)
        {
            var unitDisplaySettings = ServiceLocator.Instance.UnitDisplaySettings;

            var units = ColorSettingsTag + LanguageProcessor.GetString(unitDisplaySettings.GetDistanceUnitsString(
                unitDisplaySettings.IsDistanceMetric() ? DistanceUnits.M : DistanceUnits.YDS)) + ColorSettingsTagEnd;

            _minDistanceText.text = minValue.ToString("0") + units;
            _maxDistanceText.text = maxValue.ToString("0") + units;
        }
        #endregion

        #region  Analytics
        /// <summary>
        /// Sends the "Target Removed" analytics event with distance and size cast to whole numbers,
        /// which drops any fraction.
        /// </summary>
        private void TrackAnalytics(TargetModeSessionData data)
        {
            _analyticsCoordinator.TrackAnalytics(SegmentAnalytics.AnalyticsCoordinator.TrackingMethod.Track, "Target Removed - Pro", new AnalyticsTrackTargetToggledData()
            {
                distance = (int)data.targetDistance,
                score_type = data.CarryMode,
                size = (int)data.targetRadius
            });
        }

        /// <summary>
        /// Cancels target mode. The removal is tracked first, from the manager's current target
        /// data, before anything else changes.
        /// </summary>
        private void DisableTargetMode()
        {
            TrackAnalytics(ServiceLocator.Instance.TargetModeManager.TargetData);

            var activeShotGroup = _dataSystemFacade.GetActiveShotGroup();
            // Only a shot group that is in target mode is changed. A group with no shots is
            // deleted without a notification, and a group with shots is saved with the flag
            // cleared.
            if (activeShotGroup != null && activeShotGroup.IsTargetMode)
            {
                activeShotGroup.IsTargetMode = false;
                if (activeShotGroup.Shots.Count == 0)
                {
                    _shotGroupControllerActionHandler.DeleteShotGroupWithoutNotification(activeShotGroup);
                }
                else
                {
                    // The asynchronous update is started but not awaited, so the page closes and
                    // the stop event fires without waiting for the save.
                    _dataSystemFacade.UpdateShotGroupAsync(activeShotGroup);
                }
            }
            DeactivateEditTargetMenu();
            // Raises OnTargetModeStop with false after the page is destroyed.
            EventManager.Instance.InvokeBool<OnTargetModeStop>(false);
        }
        #endregion
    }
}
