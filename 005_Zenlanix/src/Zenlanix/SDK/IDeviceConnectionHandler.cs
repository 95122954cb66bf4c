/*
 * Contract for connecting devices, with most calls keyed by ConnectionType. It searches for
 * devices, attempts connection and disconnection asynchronously, reports connected devices and
 * live connection types, and reads a device's hardware connection type and firmware.
 * AttemptDeviceConnection returns a bool paired with device info in a tuple. Disconnects and
 * interruptions go through settable Action properties, so assigning one with = replaces any
 * handler set before. GetDeviceHardwareConnectionType returns PRIBEVIO.ConnectionType, written out
 * in full, while the other members use ConnectionType as it resolves in this namespace.
 */
using Zenlanix.SDK.SDKDataModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zenlanix.SDK
{
	public interface IDeviceConnectionHandler
	{
		Action<PRIBEVIODeviceInfo, ConnectionType> OnDeviceDisconnected { get; set; }
		Action<PRIBEVIODeviceInfo, ConnectionType> OnDeviceConnectionInterrupted { get; set; }
		Task<(bool, PRIBEVIODeviceInfo)> AttemptDeviceConnection(PRIBEVIODeviceInfo pribevioDeviceInfo, ConnectionType ConnectionType);
		Task<bool> AttemptDeviceDisconnection(PRIBEVIODeviceInfo connectedDevice);
		bool CanConnectDevice(ConnectionType ConnectionType);
		PRIBEVIODeviceInfo GetConnectedDevice(ConnectionType ConnectionType);
		PRIBEVIODeviceInfo GetConnectedDevice();
		bool HasConnectedDevice();
		/// <summary>
		/// One overload takes any object, the other takes a typed PRIBEVIODeviceInfo.
		/// </summary>
		PRIBEVIO.ConnectionType GetDeviceHardwareConnectionType(object deviceObject);
		PRIBEVIO.ConnectionType GetDeviceHardwareConnectionType(PRIBEVIODeviceInfo deviceObject);
		string GetDeviceHardwareFirmware(object deviceObject);
		List<ConnectionType> GetLiveConnectionTypes();
		bool HasConnectedDevice(ConnectionType ConnectionType);
		Task<List<PRIBEVIODeviceInfo>> SearchForDevices();
		bool IsValidConnectionType(DeviceType deviceType, ConnectionType ConnectionType);
		void CancelDevicesAutoReconnection();
	}
}
