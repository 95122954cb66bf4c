/*
 * Edits the room setup for a launch monitor: screen width and height, the device's X, Y and Z
 * offsets, and its azimuth. Each value shows as a whole part plus a fractional part, in metres and
 * centimetres or in feet and inches. Start loads a RoomConfig from ScreenAPI. ReadInputs turns
 * typed text into metres and writes it into the config, and UpdateFieldsFromConfigFile turns
 * config values back into text. Refresh, run on enable, takes the unit system from the settings
 * model and the device from the connection handler or the last saved choice, then ticks the
 * matching toggle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PRIBEVIO;
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;
using Logger = Zenlanix.Tools.Logger;

namespace Settings.Room
{
    public class RoomConfigPanelController : MonoBehaviour
    {
        /// <summary>
        /// Meters means whole metres plus centimetres and Feet means whole feet plus inches; this
        /// class only ever assigns these two.
        /// </summary>
        public enum UnitType
        {
            Meters,
            Inches,
            Feet
        };

        [SerializeField] private GameObject _ballImage;
        [SerializeField] private List<RoomConfigInputField> configInputFields;
        [SerializeField] private Button _saveButton;
        /// <summary>
        /// Indexed by (int)DeviceType in Refresh and CheckDeviceType, so the toggles must follow
        /// the enum's order.
        /// </summary>
        [SerializeField] private Toggle[] _deviceToggles;
        [SerializeField] private Toggle _unitToggle;
        /// <summary>
        /// Also indexed by (int)DeviceType, so the images must follow the enum's order too.
        /// </summary>
        [SerializeField] private List<Image> _deviceImages;

        [SerializeField] private UnitDisplayController unitDisplayController;

        private RoomConfig _roomConfig;
        private DeviceType _deviceType;
        private UnitType _unitType;
        private double _value;
        private bool _isInited;

        /// <summary>
        /// PlayerPrefs key that stores the chosen device as its enum integer.
        /// </summary>
        private const string SaveKey = "DeviceType";
        private const string Feets = "ft";
        private const string Inches = "in";
        private const string Meters = "m";
        private const string Centimeter = "cm";
        private const string InputFieldPlaceholder = "0";
        private const int InchToFoot = 12;
        private const int CmIn1Meter = 100;
        private const float RefreshDelaySeconds = 0.2f;
        /// <summary>
        /// Displayed and entered values are clamped to 0..999, except the X offset and azimuth,
        /// which may go down to -999.
        /// </summary>
        private const int ClampMin = 0;
        private const int ClampMax = 999;
        private const int RoundDigitAmount = 2;

        private void Awake() => this.CheckForSerializeFieldNulls();

        private void Start() => Initalize();

        /// <summary>
        /// On the first enable OnEnable runs before Start, so Refresh's 0.2 second wait lets Start
        /// load _roomConfig before UpdateFields reads it.
        /// </summary>
        private void OnEnable() => StartCoroutine(Refresh());

        public void Initalize()
        {
            // The guard stops listeners from being added twice when Initalize is also called from
            // outside.
            if (_isInited) return;
            InitPage();
            _isInited = true;
        }

        /// <summary>
        /// Returns the raw Z of the right-hand room offset, in metres, from the connected device's
        /// config. DZ entries are stored negated, so a typed 3 m comes back as -3. QuadMax shares
        /// GCQConfig, and with no device connected GCQConfig is used. An unhandled type logs an
        /// error and returns 0.
        /// </summary>
        public double GetDistanceToScreen()
        {
            double distanceToScreen = 0;
            if (ServiceLocator.Instance.DeviceConnectionHandler.HasConnectedDevice())
            {
                DeviceType type = ServiceLocator.Instance.DeviceConnectionHandler.GetConnectedDevice().PRIBEVIODeviceType;

                switch (type)
                {
                    case DeviceType.GC2:
                        distanceToScreen = _roomConfig.GC2Config.RightHandRoomOffset_m.Z;
                        break;
                    case DeviceType.GC3:
                    case DeviceType.GC3S:
                    case DeviceType.LaunchPro:
                        distanceToScreen = _roomConfig.GC3Config.RightHandRoomOffset_m.Z;
                        break;
                    case DeviceType.LPi:
                        distanceToScreen = _roomConfig.LPiConfig.RightHandRoomOffset_m.Z;
                        break;
                    case DeviceType.GCQuad:
                        distanceToScreen = _roomConfig.GCQConfig.RightHandRoomOffset_m.Z;
                        break;
                    case DeviceType.GCHawk:
                        distanceToScreen = _roomConfig.GCHConfig.RightHandRoomOffset_m.Z;
                        break;
                    case DeviceType.Falcon:
                        distanceToScreen = _roomConfig.FalconConfig.RightHandRoomOffset_m.Z;
                        break;
                    case DeviceType.QuadMax:
                        distanceToScreen = _roomConfig.GCQConfig.RightHandRoomOffset_m.Z;
                        break;
                    default:
                        Logger.LogError($"Unhandled device type: {type}");
                        break;
                }
            }
            else
            {
                distanceToScreen = _roomConfig.GCQConfig.RightHandRoomOffset_m.Z;
            }

            return distanceToScreen; 
        }

        public void RefreshPage() => StartCoroutine(Refresh());

        private void InitPage()
        {
            _roomConfig = ScreenAPI.GetRoomConfigCurrent();

            // AddTo(this) ends the subscription when this component's object is destroyed.
            _saveButton.OnClickAsObservable().Subscribe(_ => HandleSaveClick()).AddTo(this);

            for (int i = 0; i < _deviceToggles.Length; i++)
            {
                // Copying the loop variable gives each listener its own index, because the for
                // variable itself is shared by every closure.
                int index = i;
                _deviceToggles[i].onValueChanged.AddListener((x) => CheckDeviceType(index, _deviceToggles[index]));
            }

            _unitToggle.onValueChanged.AddListener((x) => CheckUnitType(x));
            // This first UpdateFields runs before InitInputs adds its listeners, so filling the
            // fields here does not feed back into ReadInputs.
            UpdateFields();
            InitInputs();
            UpdateDeviceImage();
        }

        private void SaveDevice(DeviceType type) => PlayerPrefs.SetInt(SaveKey, (int)type);

        /// <summary>
        /// Only DX and Azimuth may go negative, down to -ClampMax.
        /// </summary>
        private static float GetClampMin(InputType type) =>
            type == InputType.DX || type == InputType.Azimuth ? -ClampMax : ClampMin;

        private DeviceType GetLastDevice()
        {
            DeviceType type;
            // PlayerPrefs.GetInt returns 0 for a missing key, so with nothing saved this yields
            // the DeviceType whose value is 0.
            try { type = (DeviceType) PlayerPrefs.GetInt(SaveKey); }
            catch(Exception e) { Logger.LogError(e.Message); type = DeviceType.GC2; }
            return type;
        }

        private IEnumerator Refresh()
        {
            yield return new WaitForSeconds(RefreshDelaySeconds);
            DeviceType deviceType;

            UnitSystem distanceType = unitDisplayController.SettingsDataModel.distanceUnitsOfMeasurement;
            switch (distanceType)
            {
                case UnitSystem.Imperial:
                    _unitType = UnitType.Feet;
                    // Setting isOn fires CheckUnitType only when the value actually changes; that
                    // call then updates the unit system and the fields.
                    _unitToggle.isOn = false;
                    break;
                case UnitSystem.Metric:
                    _unitType = UnitType.Meters;
                    _unitToggle.isOn = true;
                    break;
                default:
                    Logger.LogError($"Unhandled distance type: {distanceType}");
                    break;
            }

            if (!ServiceLocator.Instance.DeviceConnectionHandler.HasConnectedDevice())
            {
                Logger.Log("No devices connected");
                deviceType = GetLastDevice();
                this.LogInc($"DEVICE NOT CONNECTED: TYPE = {deviceType}", Color.blue);
            }
            else
            {
                deviceType = ServiceLocator.Instance.DeviceConnectionHandler.GetConnectedDevice().PRIBEVIODeviceType;
                this.LogInc($"DEVICE CONNECTED: TYPE = {deviceType}", Color.magenta);
            }

            // All toggles are cleared first, so turning one on always changes its value.
            // CheckDeviceType then runs for it and updates the image, fields and saved device, and
            // the two calls at the end repeat part of that.
            ResetToggles();
            switch (deviceType)
            {
                case DeviceType.GC2:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.GCHawk:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.GCQuad:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.GC3:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.GC3S:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.LPi:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.Falcon:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.LaunchPro:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                case DeviceType.QuadMax:
                    _deviceType = deviceType;
                    _deviceToggles[(int)deviceType].isOn = true;
                    break;
                default:
                    Logger.LogError($"Unhandled device type: {deviceType}");
                    break;
            }
            UpdateFields();
            SaveDevice(deviceType);
        }

        private void ResetToggles()
        {
            for (int i = 0; i < _deviceToggles.Length; i++)
            {
                _deviceToggles[i].isOn = false;
            }
        }

        /// <summary>
        /// Hides every device picture, then shows only the one at _deviceType's index.
        /// </summary>
        private void UpdateDeviceImage()
        {
            foreach (Image image in _deviceImages)
            {
                image.gameObject.SetActive(false);
            }
            this.LogInc($"Update Device Image: {_deviceType}", Color.blue);
            _deviceImages[(int)_deviceType].gameObject.SetActive(true);
        }

        private void InitInputs()
        {
            foreach (RoomConfigInputField input in configInputFields)
            {
                RoomConfigInputField currentInput = input;

                // Each edit to either half of a field calls ReadInputs, including text set later
                // by UpdateFieldsFromConfigFile, so every displayed value is also written back
                // through ReadInputs.
                currentInput.InputWhole.text = 0.ToString();
                currentInput.InputDecimal.text = 0.ToString();

                currentInput.InputWhole.onValueChanged.AddListener((x) => ReadInputs(currentInput));
                currentInput.InputDecimal.onValueChanged.AddListener((x) => ReadInputs(currentInput));
            }
        }

        /// <summary>
        /// Turns one field's whole and fractional text into metres and writes it into GC2Config or
        /// the screen size, whichever device is selected. In feet, "5" and "6" give 66 inches,
        /// which IN2M turns into metres. In metres, "2" and "35" give 2.35. If parsing fails, 0 is
        /// stored. The value is rounded to two digits before the inch conversion and clamped to the
        /// field's range in metres afterward.
        /// </summary>
        private void ReadInputs(RoomConfigInputField input)
        {
            DeviceRoomConfig config = _roomConfig.GC2Config;
            string currentValue = (input.InputWhole.text + "." + input.InputDecimal.text);

            try
            {
                if (_unitType == UnitType.Feet)
                {
                    currentValue = ConvertFootToInch(input);
                }
                else if (_unitType == UnitType.Meters)
                {
                    currentValue = ConvertCentimeterToMeter(input);
                }
                _value = double.Parse(currentValue);
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                _value = 0;
            }
            _value = Math.Round(_value, RoundDigitAmount);
            if (_unitType == UnitType.Feet)
            {
                _value = FSXMath.UnitConversion.IN2M((float)_value);
            }

            _value = Mathf.Clamp((float)_value, GetClampMin(input.Type), ClampMax);

            switch (input.Type)
            {
                case InputType.Width:
                    _roomConfig.ScreenWidth_m = _value;
                    break;
                case InputType.Height:
                    _roomConfig.ScreenHeight_m = _value;
                    break;
                // DX is mirrored: the right-hand and right tee offsets get X, while the left-hand
                // and left tee offsets get -X.
                case InputType.DX:
                    config.RightHandRoomOffset_m.X = _value;
                    config.LeftHandRoomOffset_m.X = -_value;
                    config.RightTeeOffset_m.X = _value;
                    config.LeftTeeOffset_m.X = -_value;
                    break;
                case InputType.DY:
                    config.RightHandRoomOffset_m.Y = _value;
                    config.LeftHandRoomOffset_m.Y = _value;
                    config.RightTeeOffset_m.Y = _value;
                    config.LeftTeeOffset_m.Y = _value;
                    break;
                case InputType.DZ:
                    // DZ is stored negated, so the field shows a positive distance while the
                    // config holds a negative Z.
                    config.RightHandRoomOffset_m.Z = -_value;
                    config.LeftHandRoomOffset_m.Z = -_value;
                    config.RightTeeOffset_m.Z = -_value;
                    config.LeftTeeOffset_m.Z = -_value;
                    break;
                case InputType.Azimuth:
                    // Azimuth changes only the right-hand rotation.
                    config.RightHandRotation_deg.AzimuthAdjust_deg = _value;
                    break;   
                default:
                    Logger.LogError($"Unhandled type: {input.Type}");
                    break;
            }
        }

        private string ConvertFootToInch(RoomConfigInputField input)
        {
            // A half that fails to parse counts as 0.
            double.TryParse(input.InputWhole.text ?? "", out var feetValue);
            double.TryParse(input.InputDecimal.text ?? "", out var inchValue);
            // A negative value carries its sign on the whole field only.
            if ((input.InputWhole.text ?? "").StartsWith("-")) inchValue = -inchValue;
            // Example: "-5" and "6" give -60 plus -6, which is -66 inches; "-0" and "6" give -6.
            var footToInch = feetValue * InchToFoot;

            return $"{inchValue += footToInch}";
        }

        private string ConvertCentimeterToMeter(RoomConfigInputField input)
        {
            double.TryParse(input.InputWhole.text ?? "", out var meterValue);
            double.TryParse(input.InputDecimal.text ?? "", out var centimeterValue);
            if ((input.InputWhole.text ?? "").StartsWith("-")) centimeterValue = -centimeterValue;

            // Example: "-2" and "35" give -2 plus -0.35, which is -2.35 metres.
            return $"{meterValue + centimeterValue / CmIn1Meter}";
        }

        private void CheckUnitType(bool type)
        {
            unitDisplayController.SetDistanceSystem(_unitToggle);
            // true means metric, which matches Refresh turning the toggle on for Metric.
            _unitType = type ? UnitType.Meters : UnitType.Feet;
            UpdateFields();
        }

        private void CheckDeviceType(int index, Toggle toggle)
        {
            // Switching a toggle off does nothing here; only a toggle being switched on sets the
            // device.
            if (toggle.isOn)
            {
                _deviceType = ((DeviceType) index);
                UpdateDeviceImage();
                UpdateFields();
                SaveDevice((DeviceType) index);
            }
        }

        private void HandleSaveClick()
        {
            // Writes the config file through ScreenAPI, then notifies subscribers of
            // OnRoomConfigUpdatedEvent.
            ScreenAPI.WriteRoomConfigFile();
            EventManager.Instance.Invoke<OnRoomConfigUpdatedEvent>();
        }

        private void UpdateFields() => UpdateFieldsFromConfigFile(_roomConfig.GC2Config);

        /// <summary>
        /// For each field, reads its value in metres from the config, clamps it to the field's
        /// range, rounds it to two digits and splits it into the two halves for display. Null
        /// entries in the list are skipped.
        /// </summary>
        private void UpdateFieldsFromConfigFile(DeviceRoomConfig config)
        {
            foreach (RoomConfigInputField input in configInputFields)
            {
                if (input == null) continue;

                switch (input.Type)
                {
                    case InputType.Width:
                        _value = _roomConfig.ScreenWidth_m;
                        break;
                    case InputType.Height:
                        _value = _roomConfig.ScreenHeight_m;
                        break;
                    case InputType.DX:
                        // The DX field is hidden for GCHawk and Falcon, but its value is still
                        // computed and shown.
                        input.gameObject.SetActive(!(_deviceType == DeviceType.GCHawk || _deviceType == DeviceType.Falcon));
                        _value = config.RightHandRoomOffset_m.X;
                        break;
                    case InputType.DY:
                        _value = config.RightHandRoomOffset_m.Y;
                        break;
                    case InputType.DZ:
                        _value = -config.RightHandRoomOffset_m.Z;
                        break;
                    case InputType.Azimuth:
                        _value = config.RightHandRotation_deg.AzimuthAdjust_deg;
                        break;
                    default:
                        Logger.LogError($"Unhandled input type: {input.Type}");
                        break;
                }

                _value = Mathf.Clamp((float)_value, GetClampMin(input.Type), ClampMax);
                _value = Math.Round(_value, RoundDigitAmount);

                switch (_unitType)
                {
                    case UnitType.Meters:
                        var meters = _value;
                        meters = Mathf.Clamp((float)meters, GetClampMin(input.Type), ClampMax);
                        meters = Math.Round(meters, RoundDigitAmount);
                        try
                        {
                            double floor = Math.Floor(Math.Abs(meters));
                            // For example, 2.35 m gives floor 2 and 0.35 * 100, which is 35 cm;
                            // -2.35 m shows as -2 and 35 cm.
                            // Floating-point error can show a value such as 35.00000000000001.
                            double centerMeter = Math.Round(Math.Abs(meters) - floor, RoundDigitAmount) * CmIn1Meter;
                            input.InputWhole.text = (meters < 0 ? "-" : "") + $"{floor}";
                            input.InputDecimal.text = $"{centerMeter}";
                        }
                        catch (Exception e)
                        {
                            Logger.LogError(e);
                            input.InputWhole.text = InputFieldPlaceholder;
                            input.InputDecimal.text = InputFieldPlaceholder;
                        }
                        input.WholeText.text = LanguageProcessor.GetString(Meters);
                        input.DecimalText.text = LanguageProcessor.GetString(Centimeter);
                        break;
                    case UnitType.Feet:
                        var feet = _value;
                        feet = Mathf.Clamp((float)feet, GetClampMin(input.Type), ClampMax);
                        feet = Math.Round(feet, RoundDigitAmount);
                        try
                        {
                            ConvertMetersToFootAndInch(feet, out string wholeFootString, out string inchString);
                            input.InputWhole.text = wholeFootString;
                            input.InputDecimal.text = inchString;
                        }
                        catch (Exception e)
                        {
                            Logger.LogError(e.Message);
                            input.InputWhole.text = InputFieldPlaceholder;
                            input.InputDecimal.text = InputFieldPlaceholder;
                        }
                        input.WholeText.text = LanguageProcessor.GetString(Feets);
                        input.DecimalText.text = LanguageProcessor.GetString(Inches);
                        break;
                    default:
                        Logger.LogError($"Unhandled unit type: {_unitType}");
                        break;
                }
            }

            // The ball image is hidden for the same two devices as the DX field.
            _ballImage.SetActive(!(_deviceType == DeviceType.GCHawk || _deviceType == DeviceType.Falcon));
        }

        /// <summary>
        /// Rounds to whole inches, then splits the result into feet and leftover inches, with the
        /// sign kept on the feet only. Example: 1.68 m is about 66.14 inches, which rounds to 66
        /// and gives "5" and "6"; -1.68 m gives "-5" and "6".
        /// </summary>
        private void ConvertMetersToFootAndInch(double meters, out string footString, out string inchString)
        {
            double inch = Math.Round(FSXMath.UnitConversion.M2IN((float)meters));
            double wholeFoot = Math.Floor(Math.Abs(inch) / InchToFoot);
            double inchModFoot = Math.Abs(inch) - (wholeFoot * InchToFoot);
            footString = (inch < 0 ? "-" : "") + $"{wholeFoot}";
            inchString = $"{inchModFoot}";
        }
    }
}
