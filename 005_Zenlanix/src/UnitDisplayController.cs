/*
 * Binds the units settings panel to the stored settings model and to the shared
 * UnitDisplaySettings service. Awake runs Initialize once: it hooks the speed buttons and the
 * polarity toggle, fetches the service and loads the model synchronously. On enable, the component
 * either waits for the save library to produce the model or, if the model is already loaded,
 * re-selects the saved speed button once the buttons are active. Loading pushes every stored
 * choice into the controls and through the matching Set method. Each Set method updates the
 * service when present, mirrors the choice into the model and writes it to JSON, and does nothing
 * while the model is null.
 */
using System;
using System.Collections;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;

public class UnitDisplayController : ResettableSetting
{
    [SerializeField]
    private Toggle _toggleDistance;

    [SerializeField]
    private Button _buttonMPH, _buttonKPH, _buttonMS;
    [SerializeField]
    private TMP_Text _buttonMPHText, _buttonKPHText, _buttonMSText;

    [SerializeField]
    private Toggle _toggleSpin;

    [SerializeField]
    private Toggle _toggleFaceAngle;

    [SerializeField]
    private Toggle _togglePolarity;

    /// <summary>
    /// Live display service; the null-conditional calls below let the Set methods still update and
    /// save the model without it.
    /// </summary>
    private UnitDisplaySettings unitModel;

    public SettingsDataModel SettingsDataModel => _settingsDataModel;
    private SettingsDataModel _settingsDataModel;

    /// <summary>
    /// Maps one-to-one onto the three speed buttons and, through SetSpeedSystem, onto UnitSystem
    /// Imperial, Metric and MetricAsia.
    /// </summary>
    enum SpeedSettings { MPH, KPH, MS };
    /// <summary>
    /// Last selected speed, set by the click handlers and by InitCurSpeedSetting from the saved
    /// model.
    /// </summary>
    SpeedSettings _curSpeedSetting;

    /// <summary>
    /// Guards Initialize so listeners are added only once, even if it is called again.
    /// </summary>
    bool _isInited = false;

    #region Unity Methods

    void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    void Awake()
    {
        Initialize();
    }

    private void OnEnable()
    {
        // The model was not found by the synchronous load in Awake, so poll for it.
        if (_settingsDataModel == null)
        {
            GetSaveDataModel();
        }
        else
        {
            // The model is already loaded, so re-apply the saved speed once the buttons are
            // active; this also refreshes the button text colours.
            StartCoroutine(DelayedInitCurSpeedSetting());
        }
    }

    private void OnDestroy()
    {
        UnsubscribeButtonListeners();
        // UnsubscribeButtonListeners leaves the polarity listener in place, so it is removed here.
        _togglePolarity.onValueChanged.RemoveListener(TogglePolarity);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// The service is fetched before InitData so that the Set calls made while loading can update
    /// it.
    /// </summary>
    public void Initialize()
    {
        if (_isInited)
            return;

        SubscribeButtonsListeners();
        unitModel = ServiceLocator.Instance.UnitDisplaySettings;
        InitData();

        _isInited = true;
    }

    private void SubscribeButtonsListeners()
    {
        _buttonMPH.onClick.AddListener(OnMPHButtonClick);
        _buttonKPH.onClick.AddListener(OnKPHButtonClick);
        _buttonMS.onClick.AddListener(OnMSButtonClick);
        _togglePolarity.onValueChanged.AddListener(TogglePolarity);
    }

    private void UnsubscribeButtonListeners()
    {
        _buttonMPH.onClick.RemoveListener(OnMPHButtonClick);
        _buttonKPH.onClick.RemoveListener(OnKPHButtonClick);
        _buttonMS.onClick.RemoveListener(OnMSButtonClick);
    }

    private void TogglePolarity(bool polarity)
    {
        // The toggle already holds this value when its event fires, and assigning an unchanged
        // value raises no new event; the real work is in SetPolaritySystem.
        _togglePolarity.isOn = polarity;
        SetPolaritySystem(_togglePolarity);
    }

    public void GetSaveDataModel()
    {
        // Returns at once; the model is loaded later, inside the coroutine.
        StartCoroutine(DelayedStartCoroutine());
    }
    /// <summary>
    /// Designate how distances appear going to and returning from the display.
    /// </summary>
    /// <param name="toggle">Metric if ON; Imperial if OFF</param>
    public void SetDistanceSystem(Toggle toggle)
    {
        // Before the model is loaded the call is ignored, so earlier toggle changes are neither
        // applied to the service nor saved.
        if (_settingsDataModel != null)
        {
            if (toggle.isOn)
            {
                unitModel?.SetDistanceUnits(UnitSystem.Metric);
                _settingsDataModel.distanceUnitsOfMeasurement = UnitSystem.Metric;
            }
            else
            {
                unitModel?.SetDistanceUnits(UnitSystem.Imperial);
                _settingsDataModel.distanceUnitsOfMeasurement = UnitSystem.Imperial;
            }
            // Each change writes the whole model, so the saved settings follow every switch.
            ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
        }
    }

    /// <summary>
    /// Designate how facecangle appear going to and returning from the display.
    /// </summary>
    /// <param name="toggle">Face To Target if ON; Face To Path if OFF</param>
    public void SetClubFaceAngleDisplay(Toggle toggle)
    {
        if (_settingsDataModel == null)
        {
            return;
        }
        if (toggle.isOn)
        {
            unitModel?.SetFaceAngleDisplay(FaceAngleDisplay.FaceToTarget);
            _settingsDataModel.faceAngleDisplay = FaceAngleDisplay.FaceToTarget;
        }
        else
        {
            unitModel?.SetFaceAngleDisplay(FaceAngleDisplay.FaceToPath);
            _settingsDataModel.faceAngleDisplay = FaceAngleDisplay.FaceToPath;
        }
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
    }

    /// <summary>
    /// Designate how polarity appear going to and returning from the display.
    /// </summary>
    /// <param name="toggle">LR if ON; Sign if OFF</param>
    public void SetPolaritySystem(Toggle toggle)
    {
        if (_settingsDataModel == null)
        {
            return;
        }
        if (toggle.isOn)
        {
            unitModel?.SetPolarity(Polarity.LR);
            _settingsDataModel.directionPolarity = Polarity.LR;
        }
        else
        {
            unitModel?.SetPolarity(Polarity.Sign);
            _settingsDataModel.directionPolarity = Polarity.Sign;
        }
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
    }

    /// <summary>
    /// Designate how spin appears going to and returning from the display.
    /// </summary>
    /// <param name="toggle">Side/Back if ON; Total if OFF</param>
    public void SetSpinSystem(Toggle toggle)
    {
        if (_settingsDataModel != null)
        {
            if (toggle.isOn)
            {
                unitModel?.SetSpinDisplay(SpinDisplay.SideBack);
                _settingsDataModel.spinDisplay = SpinDisplay.SideBack;
            }
            else
            {
                unitModel?.SetSpinDisplay(SpinDisplay.Total);
                _settingsDataModel.spinDisplay = SpinDisplay.Total;
            }
            ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
        }
    }

    /// <summary>
    /// Defaults are metric distance, MPH speed, side/back spin and LR polarity.
    /// </summary>
    public override void Reset()
    {
        _toggleDistance.isOn = true;
        // Invoking the click runs OnMPHButtonClick, which applies and saves MPH as a user press
        // would.
        _buttonMPH.onClick.Invoke();
        _toggleSpin.isOn = true;
        // A change to isOn raises onValueChanged, so TogglePolarity saves the new value; this
        // class adds no listener to the distance or spin toggles.
        _togglePolarity.isOn = true;
    }

    void InitData()
    {
        try
        {
            // A missing model, or one of another type, becomes null through the as cast. The
            // update below then throws on it, and the catch only logs, leaving the model null so
            // that OnEnable polls for it.
            var saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);
            _settingsDataModel = saveDataModel as SettingsDataModel;
            UpdateTogglesFromSettingsDataModel(_settingsDataModel);
        }
        catch (Exception e)
        {
            Logger.LogError(e);
        }
    }

    /// <summary>
    /// Translates the saved speed units into the button enum. An unknown value or a missing model
    /// is logged as a warning and leaves the previous setting in place.
    /// </summary>
    void InitCurSpeedSetting()
    {
        try
        {
            switch (_settingsDataModel.speedUnitsOfMeasurement)
            {
                case UnitSystem.Imperial:
                    _curSpeedSetting = SpeedSettings.MPH;
                    break;
                case UnitSystem.Metric:
                    _curSpeedSetting = SpeedSettings.KPH;
                    break;
                case UnitSystem.MetricAsia:
                    _curSpeedSetting = SpeedSettings.MS;
                    break;
                default:
                    throw new Exception("Mismatching  value in SettingsDataModel");
            }
        }
        catch (Exception e)
        {
            Logger.LogWarning($"Exception caught when setting Speed Settings: {e}");
        }
    }

    bool AreSpeedButtonsEnabled()
    {
        // The saved speed click is only replayed once all three buttons are active in the
        // hierarchy and enabled.
        return _buttonKPH.isActiveAndEnabled && _buttonMPH.isActiveAndEnabled && _buttonMS.isActiveAndEnabled;
    }

    IEnumerator DelayedInitCurSpeedSetting()
    {
        // Checked every frame until true.
        yield return new WaitUntil(() => { return AreSpeedButtonsEnabled(); });
        switch (_settingsDataModel.speedUnitsOfMeasurement)
        {
            case UnitSystem.Imperial:
                _buttonMPH.onClick.Invoke();
                break;
            case UnitSystem.Metric:
                _buttonKPH.onClick.Invoke();
                break;
            case UnitSystem.MetricAsia:
                _buttonMS.onClick.Invoke();
                break;
            default:
                // An unknown value throws inside the coroutine, which ends it without selecting a
                // button.
                throw new Exception("Mismatching  value in SettingsDataModel");
        }
    }

    void SetSpeedSystem(SpeedSettings speedSettings)
    {
        // The unselected labels take index 0 of the MPH text's colour list under the white theme
        // and index 1 otherwise; the selected label is set to white in every branch.
        Color[] colors = _buttonMPHText.GetComponent<ChangeColorComponent>().Colors;
        bool isWhiteTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(WhiteColorTheme);
        if (_settingsDataModel == null)
        {
            return;
        }

        // Choosing KPH under the white theme gives a white KPH label, and MPH and MS get
        // colors[0].
        switch (speedSettings)
        {
            case SpeedSettings.MPH:
                unitModel?.SetSpeedUnits(UnitSystem.Imperial);
                _settingsDataModel.speedUnitsOfMeasurement = UnitSystem.Imperial;
                _buttonMPHText.color = Color.white;
                _buttonKPHText.color = isWhiteTheme ? colors[0] : colors[1];
                _buttonMSText.color = isWhiteTheme ? colors[0] : colors[1];
                break;
            case SpeedSettings.KPH:
                unitModel?.SetSpeedUnits(UnitSystem.Metric);
                _settingsDataModel.speedUnitsOfMeasurement = UnitSystem.Metric;
                _buttonMPHText.color = isWhiteTheme ? colors[0] : colors[1];
                _buttonKPHText.color = Color.white;
                _buttonMSText.color = isWhiteTheme ? colors[0] : colors[1];
                break;
            case SpeedSettings.MS:
                unitModel?.SetSpeedUnits(UnitSystem.MetricAsia);
                _settingsDataModel.speedUnitsOfMeasurement = UnitSystem.MetricAsia;
                _buttonMPHText.color = isWhiteTheme ? colors[0] : colors[1];
                _buttonKPHText.color = isWhiteTheme ? colors[0] : colors[1];
                _buttonMSText.color = Color.white;
                break;
            default:
                throw new Exception("Mismatching  value in SpeedSettings");
        }
        // Saves after the labels are recoloured; the default branch throws before reaching this.
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
    }

    IEnumerator DelayedStartCoroutine()
    {
        // Polls every frame until the save library has a model for the settings GUID, then reads
        // it again to use it.
        yield return new WaitUntil(() => { return ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) != null; });
        try
        {
            var saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);
            _settingsDataModel = saveDataModel as SettingsDataModel;
            UpdateTogglesFromSettingsDataModel(_settingsDataModel);
        }
        catch (Exception e)
        {
            Logger.LogError(e);
        }
    }

    /// <summary>
    /// The parameter shares the field's name and hides it; both callers pass the field, so both
    /// names refer to one model. Each branch sets a control and then calls its Set method
    /// explicitly, and each of those saves, so a single load writes the file several times.
    /// </summary>
    void UpdateTogglesFromSettingsDataModel(SettingsDataModel _settingsDataModel)
    {
        // Runs first so that _curSpeedSetting matches the saved speed before the speed switch uses
        // it.
        InitCurSpeedSetting();

        switch (_settingsDataModel.distanceUnitsOfMeasurement)
        {
            case UnitSystem.Imperial:
                _toggleDistance.isOn = false;
                SetDistanceSystem(_toggleDistance);
                break;
            case UnitSystem.Metric:
                _toggleDistance.isOn = true;
                SetDistanceSystem(_toggleDistance);
                break;
            default:
                throw new Exception("Mismatching DISTANCE value in SettingsDataModel");
        }

        switch (_settingsDataModel.speedUnitsOfMeasurement)
        {
            case UnitSystem.Imperial:
                // SetSpeedSystem applies the speed, then the click repeats it through the handler,
                // which also stores _curSpeedSetting.
                SetSpeedSystem(_curSpeedSetting);
                _buttonMPH.onClick.Invoke();
                break;
            case UnitSystem.Metric:
                SetSpeedSystem(_curSpeedSetting);
                _buttonKPH.onClick.Invoke();
                break;
            case UnitSystem.MetricAsia:
                SetSpeedSystem(_curSpeedSetting);
                _buttonMS.onClick.Invoke();
                break;
            default:
                throw new Exception("Mismatching SPEED value in SettingsDataModel");
        }

        switch (_settingsDataModel.spinDisplay)
        {
            case SpinDisplay.SideBack:
                _toggleSpin.isOn = true;
                SetSpinSystem(_toggleSpin);
                break;
            case SpinDisplay.Total:
                _toggleSpin.isOn = false;
                SetSpinSystem(_toggleSpin);
                break;
            default:
                throw new Exception("Mismatching SPIN value in SettingsDataModel");
        }

        // Reads through the SettingsDataModel property, which returns the same field that the
        // other switches reach through the parameter.
        switch (SettingsDataModel.faceAngleDisplay)
        {
            case FaceAngleDisplay.FaceToPath:
                _toggleFaceAngle.isOn = false;
                SetClubFaceAngleDisplay(_toggleFaceAngle);
                break;
            case FaceAngleDisplay.FaceToTarget:
                _toggleFaceAngle.isOn = true;
                SetClubFaceAngleDisplay(_toggleFaceAngle);
                break;
            default:
                throw new Exception("Mismatching FACE ANGLE value in SettingsDataModel");
        }

        switch (_settingsDataModel.directionPolarity)
        {
            case Polarity.Sign:
                // Changing isOn here also raises TogglePolarity, so SetPolaritySystem can run
                // twice in one load; the outcome is the same either way.
                _togglePolarity.isOn = false;
                SetPolaritySystem(_togglePolarity);
                break;
            case Polarity.LR:
                _togglePolarity.isOn = true;
                SetPolaritySystem(_togglePolarity);
                break;
            default:
                throw new Exception($"Mismatching POLARITY value in SettingsDataModel");
        }
    }

    void OnMPHButtonClick()
    {
        // Stores the choice in _curSpeedSetting and applies it in one step; the KPH and MS
        // handlers follow the same pattern.
        SpeedSettings speedSettings = _curSpeedSetting = SpeedSettings.MPH;
        SetSpeedSystem(speedSettings);
    }

    void OnKPHButtonClick()
    {
        SpeedSettings speedSettings = _curSpeedSetting = SpeedSettings.KPH;
        SetSpeedSystem(speedSettings);
    }

    void OnMSButtonClick()
    {
        SpeedSettings speedSettings = _curSpeedSetting = SpeedSettings.MS;
        SetSpeedSystem(speedSettings);
    }

    #endregion
}
