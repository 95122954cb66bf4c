/*
 * Remembers one device serial per connection type in PlayerPrefs, keyed by the enum name, so
 * saving again for a type overwrites the earlier serial.
 */
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;

public class DeviceAutoConnectSaver : IDeviceAutoConnectSaver
{
    public bool HasSavedDevice(ConnectionType ConnectionType)
    {
        return PlayerPrefs.HasKey(ConnectionType.ToString());
    }

    public void RemoveDevice(ConnectionType ConnectionType)
    {
        PlayerPrefs.DeleteKey(ConnectionType.ToString());
    }

    public void SaveDevice(string deviceSerial, ConnectionType ConnectionType)
    {
        PlayerPrefs.SetString(ConnectionType.ToString(), deviceSerial);
    }

    public string GetSavedDevice(ConnectionType ConnectionType)
    {
        // Returns null when no key exists, so callers can tell an unsaved type from a stored
        // value.
        if(!PlayerPrefs.HasKey(ConnectionType.ToString())) 
            return null;

        return PlayerPrefs.GetString(ConnectionType.ToString());
    }
}
