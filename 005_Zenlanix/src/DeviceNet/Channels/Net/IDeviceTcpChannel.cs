/*
 * Adds TCP-specific operations to the shared device channel: access to the TcpClient, receive-only
 * waits, and typed ping, device-info and reset requests. Each takes a timeout in milliseconds.
 */
using CommonNet;
using DeviceNet.Data;
using DeviceNet.Messaging;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DeviceNet.Channels.Net
{
    internal interface IDeviceTcpChannel : IDeviceNetChannel
    {
        /// <summary>
        /// Gets the TcpClient instance used by this channel.
        /// </summary>
        TcpClient Client { get; }

        /// <summary>
        /// Waits for a message with the given ID without sending anything first, unlike
        /// SendReceiveAsync.
        /// </summary>
        Task<NetworkMessage> ReceiveAsync(ushort returnMessageId, double timeout_ms = DeviceNetConstants.DefaultTimeout);

        /// <summary>
        /// Gets the longer IsConnectedPingTimeout default, while the other requests use
        /// DefaultTimeout.
        /// </summary>
        Task<bool> IsConnectedPing(double timeout_ms = DeviceNetConstants.IsConnectedPingTimeout);
        Task<PingResponseData> Ping(PingData pingData, double timeout_ms = DeviceNetConstants.DefaultTimeout);
        Task<DeviceInfo> GetDeviceInfo(double timeout_ms = DeviceNetConstants.DefaultTimeout);
        Task<bool> ResetDevice(double timeout_ms = DeviceNetConstants.DefaultTimeout);
    }
}
