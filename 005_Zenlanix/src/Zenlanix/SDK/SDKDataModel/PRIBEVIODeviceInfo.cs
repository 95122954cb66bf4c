// One found or connected device as the app keeps it: the SDK's device object (a PRIBEVIO.Device or a GC2Device), its
// serial and its model. A value type: a default value is the empty slot.
namespace Zenlanix.SDK.SDKDataModel
{
    public struct PRIBEVIODeviceInfo
    {
        public object DeviceObject;
        public string DeviceSerial;
        public DeviceType PRIBEVIODeviceType;

        public override string ToString()
        {
            return $"{PRIBEVIODeviceType} {DeviceSerial} {DeviceObject}";
        }
    }
}
