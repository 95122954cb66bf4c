using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Networking;
using UnityEngine;
using Newtonsoft.Json.Serialization;
using System.Collections.Concurrent;
using DeviceNet.Channels.Net;
using DeviceNet.Data;

namespace DeviceNet.Devices
{
    /// <summary>
    /// Disposing a device should release both its TCP and UDP channels.
    /// </summary>
    internal interface IDevice : IDisposable
    {
        /// <summary>
        /// Gets the info for this device.
        /// </summary>
        DeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Gets the product type enumeration of this device.
        /// </summary>
        DeviceProductType ProductType { get; }

        /// <summary>
        /// Gets the model type enumeration of this device.
        /// </summary>
        DeviceModelType ModelType { get; }

        /// <summary>
        /// Gets the TCP channel used to communicate with this device (similar to a network connection port).
        /// </summary>
        IDeviceTcpChannel Tcp { get; }

        /// <summary>
        /// Gets the UDP channel used to communicate with this device (stream, datagram).
        /// </summary>
        IDeviceUdpChannel Udp { get; }
    }
}
