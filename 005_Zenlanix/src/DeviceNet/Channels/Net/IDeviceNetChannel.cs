using ChannelsNet;
using CommonNet;
using DeviceNet.Messaging;
using System;
using System.Threading.Tasks;

namespace DeviceNet.Channels.Net
{
    /// <summary>
    /// One channel per transport; messages received arrive through NetworkMessageObservable as they
    /// come in.
    /// </summary>
    internal interface IDeviceNetChannel : IChannel<NetworkConnectionInfo>, IDisposable
    {
        /// <summary>
        /// Gets a value representing the underlying connection state of the channel.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets an observable the emits messages received through the network at the moment
        /// of reception.
        /// </summary>
        IObservable<NetworkMessage> NetworkMessageObservable { get; }

        /// <summary>
        /// Send message to the connected device.
        /// </summary>
        void Send(Message message);

        /// <summary>
        /// Send message to the connected device.
        /// </summary>
        void Send(byte[] data);

        /// <summary>
        /// Send message to the connected device asynchronously.
        /// </summary>
        Task SendAsync(Message message);

        /// <summary>
        /// Send message to the connected device asynchronously.
        /// </summary>
        Task SendAsync(byte[] data);

        /// <summary>
        /// Send message to the connected device and wait for the expected response.
        /// </summary>
        /// <param name="message">The message to send to the device.</param>
        /// <param name="returnMessageId">The ID of the message to return in the response message.</param>
        /// <param name="timeout_ms">
        ///		How long to wait, in milliseconds, for the response message 
        ///		after which the operation will fail with a timeout.
        /// </param>
        /// <returns>A message returned by the device in response to the sent message.</returns>
        Task<NetworkMessage> SendReceiveAsync(Message message, ushort returnMessageId, double timeout_ms = DeviceNetConstants.DefaultTimeout);

        /// <summary>
        /// Send message to the connected device and wait for the expected response.
        /// </summary>
        /// <param name="data">The message to send to the device.</param>
        /// <param name="returnMessageId">
        /// The ID of the message to return in the response message.
        /// </param> 
        /// <returns>A message returned by the device in response to the sent message.</returns>
        Task<NetworkMessage> SendReceiveAsync(byte[] data, ushort returnMessageId, double timeout_ms = DeviceNetConstants.DefaultTimeout);
    }
}
