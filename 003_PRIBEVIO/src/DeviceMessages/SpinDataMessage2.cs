namespace DeviceMessages
{
    using PRIBEVIO;
    using PRIBEVIO.Messaging;
    /// <summary>
    /// The spin body is 20 bytes: five 4-byte fields in this order, which ReadSpinData and
    /// WriteSpinData must keep in step.
    /// </summary>
    internal class SpinDataMessage2 : Message
    {
        public const Messages MessageType = Messages.SpinDataMessage;
        public SpinDataMessage2() : this(null)
        {
            // The chained constructor leaves buffer null, so this always allocates.
            Initialize(Messages.SpinDataMessage, 20);
        }
        public SpinDataMessage2(byte[] bytes) : base(bytes)
        {
        }
        public SpinData ReadSpinData()
        {
            SpinData s = new SpinData();
            // Fields start right after the 6-byte header.
            int f = 6;
            s.TimeSinceContact_ms = ToUInt32(f);
            f += 4;
            s.ShotNumber = ToUInt32(f);
            f += 4;
            s.BackSpinRPM = ToFloat(f);
            f += 4;
            s.SideSpinRPM = ToFloat(f);
            f += 4;
            s.SpinIsValid = ToUInt32(f);
            f += 4;
            return s;
        }
        public void WriteSpinData(SpinData spinData)
        {
            int f = 6;
            SetField(spinData.TimeSinceContact_ms, f);
            f += 4;
            SetField(spinData.ShotNumber, f);
            f += 4;
            SetField(spinData.BackSpinRPM, f);
            f += 4;
            SetField(spinData.SideSpinRPM, f);
            f += 4;
            SetField(spinData.SpinIsValid, f);
            f += 4;
        }
    }
}
