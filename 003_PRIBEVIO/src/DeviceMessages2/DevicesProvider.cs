/*
 * Lists devices reachable over TCP: FetchDevices returns the discovered device info, and
 * GetDevicesAsync wraps each entry in a TcpDevice tagged with the caller's vid.
 */
using PRIBEVIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Transport;

namespace DeviceMessages2
{
    /// <summary>
    /// Provides all software connected devices of this type on the system.
    /// </summary>
    class DevicesProvider : IDevicesSource
    {
        public Task<List<DeviceInfo>> FetchDevices()
        {
            return TcpDevice.FindDevicesAsync();
        }

        async Task<List<Device>> IDevicesSource.GetDevicesAsync(int vid)
        {
            // ConfigureAwait(false) lets the projection run off the caller's synchronization
            // context; an empty discovery result yields an empty list.
            return (await this.FetchDevices().ConfigureAwait(false))
                .Select(di => new TcpDevice(di, vid))
                .Cast<Device>()
                .ToList();
        }

        public void SetAppKey(string appKey)
        {
        }
    }
}
