// What the app reads off a found or connected device: its name, the link it is reached by, and whether a club head
// unit (HMT) is attached (a GC2's own flag; for the SDK's devices, the club mode of their last status).
using PRIBEVIO;
using Zenlanix.SDK;
using Zenlanix.SDK.GC2;
using Zenlanix.SDK.SDKDataModel;

namespace Assets.Scripts.Zenlanix.Extensions
{
    public static class SDKDataModelExtensions
    {
        public static string GetName(this PRIBEVIODeviceInfo deviceInfo)
        {
            if (deviceInfo.DeviceObject is Device device) return device.Name;
            return deviceInfo.PRIBEVIODeviceType.ToString();
        }

        public static PRIBEVIO.ConnectionType GetConnectionType(this PRIBEVIODeviceInfo deviceInfo)
        {
            switch (deviceInfo.DeviceObject)
            {
                case Device device:
                    return device.ConnectionType;
                case GC2Device gc2:
                    switch (gc2.mConnectionType)
                    {
                        case GC2Device.ConnectionType.GREENCOMM_WIRELESS_CONNECTION: return PRIBEVIO.ConnectionType.USB;
                        case GC2Device.ConnectionType.SERIAL_PORT: return PRIBEVIO.ConnectionType.BLUETOOTH;
                        case GC2Device.ConnectionType.WIFI_DIRECT: return PRIBEVIO.ConnectionType.Wifi;
                        case GC2Device.ConnectionType.REDIRECT: return PRIBEVIO.ConnectionType.Remote;
                    }
                    return PRIBEVIO.ConnectionType.Unknown;
                default:
                    return PRIBEVIO.ConnectionType.ConnectionUndefined;
            }
        }

        public static bool IsHMTConnected(this PRIBEVIODeviceInfo deviceInfo)
        {
            if (deviceInfo.DeviceObject is GC2Device gc2) return gc2.HMTConnected;
            if (deviceInfo.DeviceObject == null) return false;
            StatusData status = SDKFacade.LastStatusOf(deviceInfo.DeviceObject);
            return status != null && status.BallClubMode == StatusData.ClubMode.BallAndClub;
        }
    }
}
