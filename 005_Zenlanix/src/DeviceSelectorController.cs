/*
 * Fills one device row in the add-device UI and reports when that row's toggle is switched. The
 * caller passes in a device item, a sprite and the setup controller. SetDevice writes the device's
 * type, serial, firmware and connection type into the value labels. The caption labels are filled
 * from LanguageProcessor once at construction and again on each language change. Toggle changes go
 * to the setup controller given in the last SetDevice call. Both subscriptions are tied to the
 * component's disposable.
 */
using Zenlanix;
using Zenlanix.Components.Popups;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;

public class DeviceSelectorController : UITKComponentBase
{
    private CompositeDisposable OnDispose => bec;

    private AddDeviceSetupController _addDeviceSetupController;
    
    /// <summary>
    /// Fields marked with Q name the elements in the container that they stand for.
    /// </summary>
    [field: Q("DeviceRow")]
    public Toggle DeviceRowToggle { get; private set; }

    public DeviceItem DeviceItem { get; private set; }

    [Q("SerialNumberLabel")]
    private Label _serialNumberLabel;

    [Q("FirmwareVersionLabel")]
    private Label _firmwareVersionLabel;

    [Q("ConnectionTypeLabel")]
    private Label _connectionTypeLabel;

    [Q("SerialNumberValue")]
    private Label _serialNumberValue;

    [Q("FirmwareVersionValue")]
    private Label _firmwareVersionValue;

    [Q("ConnectionTypeValue")]
    private Label _connectionTypeValue;

    [Q("DeviceNameLabel")]
    private Label _deviceNameLabel;

    [Q("DeviceImage")]
    private VisualElement _deviceImage;
    
    public DeviceSelectorController(VisualElement container) : base(container)
    {
        // Subscribing attaches OnLanguageChange to the language-change event. The disposable added
        // to OnDispose detaches it again.
        Observable.FromEvent<LanguageDataModel.LanguageChange>(
            handler => OnLanguageChange,
            h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += h,
            h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= h
        )
        .ObserveOnMainThread()
        .Subscribe()
        .AddTo(OnDispose);
        // Called once here so the captions have text before any language change is raised.
        OnLanguageChange(LanguageProcessor.CurrentLanguage);
        
        DeviceRowToggle.OnValueChangeObservable().Subscribe(OnToggle).AddTo(OnDispose);
    }

    public void SetDevice(DeviceItem deviceItem, Sprite deviceSprite, AddDeviceSetupController addDeviceSetupController)
    {
        // Until SetDevice has been called this stays null, so OnToggle ignores toggle changes made
        // before then.
        _addDeviceSetupController = addDeviceSetupController;
        DeviceItem = deviceItem;
        
        // The as-cast yields null unless DeviceObject is an PRIBEVIO.Device, and every label below
        // needs a device.
        var device = deviceItem.DeviceInfo.DeviceObject as PRIBEVIO.Device;

        // DeviceType and ConnectionType are shown through ToString, so the labels show the values'
        // printed names.
        _deviceNameLabel.text = device.DeviceType.ToString();
        _serialNumberValue.text = device.Serial;
        _firmwareVersionValue.text = device.Firmware;
        _connectionTypeValue.text = device.ConnectionType.ToString();
        
        // The image comes from the caller's sprite, not from the device object.
        _deviceImage.SetBackgroundImage(deviceSprite);
    }
    
    private void OnLanguageChange(string language)
    {
        _serialNumberLabel.text = LanguageProcessor.GetString("SERIAL NUMBER");
        _firmwareVersionLabel.text = LanguageProcessor.GetString("FIRMWARE VERSION");
        _connectionTypeLabel.text = LanguageProcessor.GetString("CONNECTION TYPE");
    }

    private void OnToggle(ChangeEvent<bool> obj)
    {
        if (_addDeviceSetupController != null)
        {
            // Passes this row and the toggle's current value, so the setup controller learns which
            // row changed and whether it is now on.
            _addDeviceSetupController.SetDeviceSelector(this, DeviceRowToggle.value);
        }
    }    
}
