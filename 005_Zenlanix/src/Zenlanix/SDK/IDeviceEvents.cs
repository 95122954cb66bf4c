// What the device layer reports. Plain delegate properties, as SecondaryDisplayCameraController chains them with
// Delegate.Combine.
using System;
using PRIBEVIO;
using Zenlanix.SDK.SDKDataModel;

namespace Zenlanix.SDK
{
    public interface IDeviceEvents
    {
        Action<PRIBEVIODeviceInfo> OnDeviceConnected { get; set; }
        Action<object, EventArgs> OnDeviceDisconnected { get; set; }
        Action<object, StatusData> OnStatusDataRecieved { get; set; }
        Action<HitZoneData.PixelPoint> OnHitZoneDataRecieved { get; set; }
        Action<DeviceAssertDataArgs> OnHandleOnDeviceAssertData { get; set; }
        Action<ProjectileData> OnScreenImpactCalculated { get; set; }
    }
}
