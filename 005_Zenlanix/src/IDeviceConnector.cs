/*
 * Contract for finding, connecting and disconnecting devices for each ConnectionType. Searching,
 * connecting and disconnecting return Tasks. Search results are PRIBEVIODeviceInfo entries that
 * can be passed to AttemptDeviceConnectionAsync, and the remaining queries report per-type state
 * such as which device is connected.
 */
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IDeviceConnector
{
    void Initialize();

    /// <summary>
    /// Returns the callback that takes the disconnected device together with its connection type.
    /// </summary>
    Action<PRIBEVIODeviceInfo, ConnectionType> GetOnDeviceDisconnectedAction();

    Task<List<PRIBEVIODeviceInfo>> SearchForDevicesAsync();

    /// <summary>
    /// The result pairs a success flag with the PRIBEVIODeviceInfo that was returned.
    /// </summary>
    Task<(bool, PRIBEVIODeviceInfo)> AttemptDeviceConnectionAsync(PRIBEVIODeviceInfo pribevioDeviceInfo, ConnectionType ConnectionType);

    Task<bool> AttemptDeviceDisconnectionAsync(PRIBEVIODeviceInfo connectedDevice);

    List<ConnectionType> GetLiveConnectionTypes();

    bool IsValidConnectionType(DeviceType deviceType, ConnectionType ConnectionType);

    bool CanConnectDevice(ConnectionType ConnectionType);

    bool HasConnectedDevice(ConnectionType ConnectionType);

    PRIBEVIODeviceInfo GetConnectedDevice(ConnectionType ConnectionType);
}
