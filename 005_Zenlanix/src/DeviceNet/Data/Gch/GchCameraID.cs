namespace DeviceNet.Data.Gch
{
    /// <summary>
    /// Identifies the various Gch cameras by their position.
    /// </summary>
    internal enum GchCameraID
    {
        /// <summary>
        /// Numbered left to right across the device, 0 to 3.
        /// </summary>
        LeftOutboard = 0,
        LeftInboard = 1,
        RightInboard = 2,
        RightOutboard = 3
    }
}
