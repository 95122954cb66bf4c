/*
 * Stores the last device type's enum name under one fixed PlayerPrefs key; reading gives null
 * until something has been saved, then that name as text.
 */
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;

public class DeviceTypeSaver : IDeviceTypeSaver
{
    private string key = "LAST_DEVICE_TYPE";

    public void SaveDeviceType(DeviceType deviceType)
    {
        PlayerPrefs.SetString(key, deviceType.ToString());
    }

    public string GetSavedDeviceType()
    {
        if(!PlayerPrefs.HasKey(key)) 
            return null;

        return PlayerPrefs.GetString(key);
    }
}
