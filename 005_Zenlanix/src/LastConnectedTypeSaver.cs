/*
 * Stores the last connected device type's enum name under one key and returns it, or null when it
 * was never saved.
 */
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;

internal class LastConnectedTypeSaver : AsyncCompatiblePlayerPrefs, IDeviceTypeSaver
{
    private string key = "LAST_DEVICE_TYPE";

    public void SaveDeviceType(Zenlanix.SDK.SDKDataModel.DeviceType deviceType)
    {
        SetString(key, deviceType.ToString());
    }

    public string GetSavedDeviceType()
    {
        if(hasKey(key))
        {
            return GetString(key);
        }

        return null;
    }

}
