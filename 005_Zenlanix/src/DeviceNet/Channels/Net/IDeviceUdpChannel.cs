/*
 * Adds UDP-specific operations to the shared device channel. Each send, including host-alive
 * messages, can target an explicit remote endpoint. The UdpClient is exposed, and timeouts are in
 * milliseconds.
 */
using CommonNet;
using DeviceNet.Data;
using DeviceNet.Messaging;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DeviceNet.Channels.Net
{
    internal interface IDeviceUdpChannel : IDeviceNetChannel
    {
        /// <summary>
        /// Gets the UdpClient instance used by this channel.
        /// </summary>
        UdpClient Client { get; }

        /// <summary>
        /// These overloads address a datagram to a given endpoint, whereas the inherited Send
        /// overloads take no endpoint.
        /// </summary>
        void Send(Message message, IPEndPoint remoteEndPoint);
        void Send(byte[] data, IPEndPoint remoteEndPoint);
        Task SendAsync(Message message, IPEndPoint remoteEndPoint);
        Task SendAsync(byte[] data, IPEndPoint remoteEndPoint);
        /// <summary>
        /// Same request-and-wait pattern as the inherited version, but the request goes to the
        /// given endpoint.
        /// </summary>
        Task<NetworkMessage> SendReceiveAsync(Message message, ushort returnMessageId, IPEndPoint remoteEndPoint, double timeout_ms = DeviceNetConstants.DefaultTimeout);
        Task<NetworkMessage> SendReceiveAsync(byte[] data, ushort returnMessageId, IPEndPoint remoteEndPoint, double timeout_ms = DeviceNetConstants.DefaultTimeout);
        /// <summary>
        /// The endpoint is optional and defaults to null in both the sync and async versions.
        /// </summary>
        void SendHostAlive(HostAliveMessageData hostAliveMessage, IPEndPoint remoteEndPoint = null);
        Task SendHostAliveAsync(HostAliveMessageData hostAliveMessage, IPEndPoint remoteEndPoint = null);
    }
}
