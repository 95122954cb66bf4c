namespace DeviceNet.Data
{
    /// <summary>
    /// Device product type.
    /// </summary>
    internal enum DeviceProductType
    {
        /// <summary>
        /// Zero is Unknown, the default for any unset field.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Golf Club Shot Wedge
        /// </summary>
        GCHawk = 1,

        /// <summary>
        /// Falcon stand-alone device
        /// </summary>
        Falcon = 2
    }
}
