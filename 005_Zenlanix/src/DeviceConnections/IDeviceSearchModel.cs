/*
 * Defines the device search model: it fetches available devices asynchronously, connects to one,
 * and reports whether a slot is free.
 */
using Zenlanix.SDK.SDKDataModel;
using System.Collections.Generic;

using System.Threading.Tasks;

namespace DeviceConnections
{
    /// <summary>
    /// With no access modifier, this interface is internal to its assembly.
    /// </summary>
    interface IDeviceSearchModel
    {
        Task<List<DeviceItem>> FetchDevicesAsync();
        Task<bool> ConnectToDeviceAsync(DeviceItem device);
        bool SlotAvailableToConnect();
    }
}
