using CommonNet;
using System.Collections.ObjectModel;

namespace DeviceNet.Devices
{
    /// <summary>
    /// DeviceConnectionInfos reflects only the most recent FindDevices call.
    /// </summary>
    internal interface IDeviceFinder<TConnectionInfo>
        where TConnectionInfo: class
    {
        /// <summary>
        /// Gets the collection of DeviceConnectionInfo instance that were created 
        /// during the last FindDevices.
        /// </summary>
        ReadOnlyCollection<DeviceConnectionInfo<TConnectionInfo>> DeviceConnectionInfos { get; }

        void FindDevices();
    }
}
