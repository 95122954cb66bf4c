// The API-wide events a device's data is handed to, and the request-trace switch.
using System;

namespace PRIBEVIO
{
    public partial class DeviceAPI
    {
        /// <summary>Logs each typed request as it is sent and when it completes.</summary>
        internal static bool TraceIn = false;

        public static event EventHandler<BallDataArgs> OnBallData;
        public static event EventHandler<SpinDataArgs> OnSpinData;
        public static event EventHandler<ClubDataArgs> OnClubData;
        public static event EventHandler<EventArgs> OnDeviceAssert;

        internal static void EmitBallData(BallDataArgs args)
        {
            OnBallData?.Invoke(null, args);
        }

        internal static void EmitSpinData(SpinDataArgs args)
        {
            OnSpinData?.Invoke(null, args);
        }

        internal static void EmitClubData(ClubDataArgs args)
        {
            OnClubData?.Invoke(null, args);
        }

        internal static void EmitDeviceAssert()
        {
            OnDeviceAssert?.Invoke(null, EventArgs.Empty);
        }
    }
}
