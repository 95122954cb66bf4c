/*
 * Reads and writes a spin-data message whose 20-byte body holds five 4-byte fields from offset 6:
 * time since contact, shot number, back spin, side spin and the validity value. ReadSpinData and
 * WriteSpinData walk the same offsets, 6, 10, 14, 18 and 22, so a change to one must be mirrored
 * in the other. Values use BitConverter's byte order.
 */
namespace DeviceMessages
{
    using PRIBEVIO;
    using PRIBEVIO.Messaging;
    internal class SpinDataMessage2 : Message
    {
        public const Messages MessageType = Messages.SpinDataMessage;
        public SpinDataMessage2() : this(null)
        {
            Initialize(Messages.SpinDataMessage, 20);
        }
        public SpinDataMessage2(byte[] bytes) : base(bytes)
        {
        }
        public SpinData ReadSpinData()
        {
            SpinData spinData = new SpinData();
            int offset = 6;
            spinData.TimeSinceContact_ms = ToUInt32(offset);
            offset += 4;
            spinData.ShotNumber = ToUInt32(offset);
            offset += 4;
            spinData.BackSpinRPM = ToFloat(offset);
            offset += 4;
            spinData.SideSpinRPM = ToFloat(offset);
            offset += 4;
            spinData.SpinIsValid = ToUInt32(offset);
            offset += 4;
            return spinData;
        }
        public void WriteSpinData(SpinData spinData)
        {
            int offset = 6;
            SetField(spinData.TimeSinceContact_ms, offset);
            offset += 4;
            SetField(spinData.ShotNumber, offset);
            offset += 4;
            SetField(spinData.BackSpinRPM, offset);
            offset += 4;
            SetField(spinData.SideSpinRPM, offset);
            offset += 4;
            SetField(spinData.SpinIsValid, offset);
            offset += 4;
        }
    }
}
