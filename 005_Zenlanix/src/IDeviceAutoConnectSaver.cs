/*
 * Holds two persistence contracts for the device to remember for each connection type. The
 * obsolete one stores a serial string. The other stores a SlotDescription and adds a separate
 * on/off flag for auto-connecting to an only device.
 */
using Zenlanix.SDK.SDKDataModel;
using System;
using DeviceConnections;

[Obsolete]
public interface IDeviceAutoConnectSaver
{
    void SaveDevice(string deviceSerial, ConnectionType ConnectionType);

    void RemoveDevice(ConnectionType ConnectionType);

    bool HasSavedDevice(ConnectionType ConnectionType);

    string GetSavedDevice(ConnectionType ConnectionType);

}

public interface IDeviceAutoConnectSaverDeviceInfo
{
    bool GetAutoConnectForOnlyDevice();

    SlotDescription GetSavedDevice(ConnectionType ConnectionType);

    bool HasSavedDevice(ConnectionType ConnectionType);

    void RemoveDevice(ConnectionType ConnectionType);

    void SaveDevice(SlotDescription deviceSerial, ConnectionType ConnectionType);

    void TurnOnAutoConnectForOnlyDevice(bool isOn);
}
