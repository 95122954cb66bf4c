/*
 * Wraps the device connection handler taken from ServiceLocator and passes each call through
 * unchanged, except connection attempts, which also send a "Device Connected - Pro" analytics
 * event. The constructor stores the analytics coordinator, but the handler is fetched only in
 * Initialize. Initialize must therefore run before any other method, or the handler field is still
 * null.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.Extensions;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using SegmentAnalytics;
using static SegmentAnalytics.AnalyticsCoordinator;

public class DeviceConnector : IDeviceConnector
{
    private IDeviceConnectionHandler _deviceConnectionHandler;
    private AnalyticsCoordinator _analyticsCoordinator;

    public void Initialize()
    {
        _deviceConnectionHandler = ServiceLocator.Instance.DeviceConnectionHandler;
    }

    public DeviceConnector(AnalyticsCoordinator analyticsCoordinator)
    {
        _analyticsCoordinator = analyticsCoordinator;
    }

    
    public async Task<(bool, PRIBEVIODeviceInfo)> AttemptDeviceConnectionAsync(PRIBEVIODeviceInfo pribevioDeviceInfo, ConnectionType ConnectionType)
    {
        // The handler is awaited first, and the event is tracked after the attempt whatever result
        // it returned; the tuple is passed back unchanged.
        var result = await _deviceConnectionHandler.AttemptDeviceConnection(pribevioDeviceInfo, ConnectionType);

        //Regex to convert strings such as UsbDevice to Usb_Device
        string connectionType = Regex.Replace(pribevioDeviceInfo.GetConnectionType().ToString(), @"(?<!^)([A-Z])", "_$1");

        _analyticsCoordinator.TrackAnalytics(TrackingMethod.Track, "Device Connected - Pro", new AnalyticsTrackDeviceConnectedData() 
        { 
            device_type = pribevioDeviceInfo.PRIBEVIODeviceType.ToString(), 
            connection_type = connectionType
        });

        return result;
    }

    public async Task<bool> AttemptDeviceDisconnectionAsync(PRIBEVIODeviceInfo connectedDevice)
    {
        return await _deviceConnectionHandler.AttemptDeviceDisconnection(connectedDevice);
    }

    public bool CanConnectDevice(ConnectionType ConnectionType)
    {
        return _deviceConnectionHandler.CanConnectDevice(ConnectionType);
    }

    public PRIBEVIODeviceInfo GetConnectedDevice(ConnectionType ConnectionType)
    {
        return _deviceConnectionHandler.GetConnectedDevice(ConnectionType);
    }

    public List<ConnectionType> GetLiveConnectionTypes()
    {
        return _deviceConnectionHandler.GetLiveConnectionTypes();
    }

    public System.Action<PRIBEVIODeviceInfo, ConnectionType> GetOnDeviceDisconnectedAction()
    {
        // Returns the delegate as it is at call time; delegates are immutable, so adding handlers
        // to the returned value does not change the handler's own delegate.
        return _deviceConnectionHandler.OnDeviceDisconnected;
    }

    public bool HasConnectedDevice(ConnectionType ConnectionType)
    {
        return _deviceConnectionHandler.HasConnectedDevice(ConnectionType);
    }

    public bool IsValidConnectionType(DeviceType deviceType, ConnectionType ConnectionType)
    {
        return _deviceConnectionHandler.IsValidConnectionType(deviceType, ConnectionType);
    }

    public async Task<List<PRIBEVIODeviceInfo>> SearchForDevicesAsync()
    {
        return await _deviceConnectionHandler.SearchForDevices().ConfigureAwait(false);
    }
}
