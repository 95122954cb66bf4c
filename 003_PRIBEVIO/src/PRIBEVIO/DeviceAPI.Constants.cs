/*
 * Holds the size and time constants, the public logging callback and the device aggregator shared
 * by every other part of the class.
 */
using Devices;
using System;

namespace PRIBEVIO
{
    public partial class DeviceAPI
    {
        private const int BytesPerKB = 1024;
        private const int BytesPerMB = 1048576;
        private const int SecondsPerDay = 86400;

        public static Action<string> Logger;

        private static DeviceAggregator g_deviceSource;
    }
}
