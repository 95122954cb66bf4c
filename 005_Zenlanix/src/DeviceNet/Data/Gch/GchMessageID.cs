/*
 * Message IDs for the GCH calibration exchange. The response ID 0x1231 is the request ID 0x0231
 * with 0x1000 added, the same pairing that MessageID uses.
 */
namespace DeviceNet.Data.Gch
{
    internal static class GchMessageID
    {
        public const ushort WandSampleData = 0x003C; // 60
        public const ushort CalibrationFinished = 0x003D;
        public const ushort StartCalibration = 0x022F;
        public const ushort StopCalibration = 0x0230;
        public const ushort ProcessFloorWand = 0x0231; // 561
        public const ushort ProcessFloorWandResponse = 0x1231;
    }
}
