/*
 * Persists auto-connect data through the PlayerPrefs-style base class. It keeps one saved device
 * description per connection type as JSON, plus one bool flag.
 */
using DeviceConnections;
using Zenlanix.SDK.SDKDataModel;
using Newtonsoft.Json;
using System;
using UnityEngine;

class DeviceAutoConnectSaverInfo : AsyncCompatiblePlayerPrefs, IDeviceAutoConnectSaverDeviceInfo
{
    /// <summary>
    /// Slot keys are this prefix plus the enum name, so ConnectionType.Left is stored under
    /// "AutoLeft".
    /// </summary>
    private static string Preprend = "Auto";
    private static string AutoConnectUSBKey = "AutoConnectWhenOnlyUSB";
    public void TurnOnAutoConnectForOnlyDevice(bool isOn)
    {
        SetBool(AutoConnectUSBKey, isOn);
    }

    public bool GetAutoConnectForOnlyDevice()
    {
        // The first read also writes false, so the key exists from then on.
        if(!hasKey(AutoConnectUSBKey))
        {
            SetBool(AutoConnectUSBKey, false);
            return false;
        }
        else
        {
            return GetBool(AutoConnectUSBKey);
        }
    }

    public bool HasSavedDevice(ConnectionType ConnectionType)
    {
        var saveLocation = Preprend + ConnectionType.ToString();
        return hasKey(saveLocation);
    }

    public void RemoveDevice(ConnectionType ConnectionType)
    {
        var saveLocation = Preprend + ConnectionType.ToString();
        DeleteKey(saveLocation);
    }
    public void SaveDevice(SlotDescription deviceInfo, ConnectionType ConnectionType)
    {
        var saveLocation = Preprend + ConnectionType.ToString();
        var jsonData = JsonConvert.SerializeObject(deviceInfo);
        SetString(saveLocation, jsonData);

        // Only SaveDevice calls PlayerPrefs.Save here; the other writers in this class do not.
        PlayerPrefs.Save();
    }

    public SlotDescription GetSavedDevice(ConnectionType ConnectionType)
    {
        var saveLocation = Preprend + ConnectionType.ToString();
        SlotDescription deviceInfo;
        if (hasKey(saveLocation))
        {
            // JSON that cannot be parsed is logged and returned as null, the same as no saved
            // device.
            try
            {
                deviceInfo = JsonConvert.DeserializeObject<SlotDescription>(GetString(saveLocation));
            }
            catch(Exception e)
            {
                Debug.LogError(e);
                deviceInfo = null;
            }
        }
        else
        {
            return null;
        }
        return deviceInfo;
    }
}
