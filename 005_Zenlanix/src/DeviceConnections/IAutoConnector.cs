/*
 * Defines automatic device connection. It saves, reads and deletes one stored device for each
 * connection type. It runs an asynchronous connect at startup and can cancel an attempt for a
 * given connection type. It also exposes the underlying device connector and reports whether an
 * attempt is in progress or only one device was found.
 */
using Zenlanix.SDK.SDKDataModel;
using System.Threading.Tasks;

namespace DeviceConnections
{
    public interface IAutoConnector
    {
        void SaveForAutoConnect(SlotDescription description, ConnectionType ConnectionType);
        void DeleteFromAutoConnect(ConnectionType ConnectionType);
        string GetSavedAutoConnectDeviceSerial(ConnectionType ConnectionType);
        /// <summary>
        /// The returned task yields a bool, so callers must await it to learn the outcome.
        /// </summary>
        Task<bool> AutoConnectOnStartAsync();

        Task CancelAutoConnectAsync(ConnectionType left);
        void TurnOnAutoConnectForOnlyDevice(bool isOn);

        IDeviceConnector Connector { get; }
        bool IsAutoConnectOnForOnlyUSBDevice { get; }

        bool GetIsTryingToAutoConnect();

        bool GetOnlyFoundOneDevice();
    }
}
