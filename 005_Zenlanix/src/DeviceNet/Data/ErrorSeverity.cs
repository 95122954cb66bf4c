namespace DeviceNet.Data
{
    /// <summary>
    /// The severity of a device error message.
    /// </summary>
    internal enum ErrorSeverity : byte
    {
        /// <summary>
        /// An minor problem has occurred, indicating sub-optimal performance.
        /// </summary>
        Minor = 0,

        /// <summary>
        /// A major problem has occurred indicating guaranteed incorrect results.
        /// </summary>
        Major = 1,

        /// <summary>
        /// An error has occurred in a critical module which implies the application
        /// is no longer able to function reliably.
        /// </summary>
        Assert = 2
    }
}
