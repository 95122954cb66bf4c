/*
 * Stores a DeviceType and reads the saved value back as a string rather than as the enum.
 */
using Zenlanix.SDK.SDKDataModel;

public interface IDeviceTypeSaver
{
    void SaveDeviceType(DeviceType deviceType);

    string GetSavedDeviceType();
}
