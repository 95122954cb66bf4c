/*
 * Supplies devices found by TcpDevice discovery. Discovery runs on the thread pool, and
 * GetDevicesAsync wraps each returned DeviceInfo in a TcpDevice bound to the same device index.
 */
using PRIBEVIO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Transport;

#nullable disable
namespace Devices2;

internal class DeviceSource : IDevicesSource
{
  public Task<List<DeviceInfo>> ListDeviceInfos(int deviceIndex)
  {
    return Task.Run<List<DeviceInfo>>(async () => await TcpDevice.DiscoverWifiAsync(deviceIndex).ConfigureAwait(false));
  }

  /// <summary>
  /// Does nothing: the key is neither stored nor used.
  /// </summary>
  public void SetAppKey(string appKey)
  {
  }

  async Task<List<Device>> IDevicesSource.GetDevicesAsync(int deviceIndex)
  {
    return (await this.ListDeviceInfos(deviceIndex).ConfigureAwait(false)).Select<DeviceInfo, TcpDevice>(info => new TcpDevice(info, deviceIndex)).Cast<Device>().ToList<Device>();
  }
}
