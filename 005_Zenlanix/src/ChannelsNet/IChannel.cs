namespace ChannelsNet
{
    /// <summary>
    /// Connect reads ConnectionInfo, so it must be set before Connect is called.
    /// </summary>
    internal interface IChannel<TConnectionInfo>
    {
        /// <summary>
        /// Gets the connection info to be used for connecting to a device through the channel.
        /// </summary>
        TConnectionInfo ConnectionInfo { get; set; }

        /// <summary>
        /// Connect to the device using the current ConnectionInfo.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnect (close) from the device.
        /// </summary>
        void Disconnect();
    }
}
