namespace DeviceNet.Data
{
    /// <summary>
    /// Common interface for information about a device.
    /// </summary>
    internal interface IDeviceInfo
    {
        /// <summary>
        /// Gets the name of the device product.
        /// </summary>
        string ProductName { get; set; }

        /// <summary>
        /// Gets the serial number of the device.
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Gets the model of the device.
        /// </summary>
        string ModelNumber { get; set; }
    }
}
