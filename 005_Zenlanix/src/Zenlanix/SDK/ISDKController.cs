// The device layer's search, connect and disconnect, for the SDK's devices and for GC2 units.
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIBEVIO;
using Zenlanix.SDK.GC2;
using Zenlanix.SDK.SDKDataModel;

namespace Zenlanix.SDK
{
    public interface ISDKController
    {
        Task<List<Device>> SearchForDevices();
        Task<List<GC2Device>> SearchForDevicesGC2();
        Task<(bool success, PRIBEVIODeviceInfo status)> ConnectDevice(PRIBEVIODeviceInfo deviceInfo);
        bool ConnectDeviceGC2(PRIBEVIODeviceInfo deviceInfo);
        void DisconnectDevice(PRIBEVIODeviceInfo deviceInfo);
        void DisconnectDeviceGC2(PRIBEVIODeviceInfo deviceInfo);
    }
}
