/*
 * Decodes the device's unlock reply: two flag bytes at offsets 6 and 7 and a 32-bit float at 8.
 * These are parsed once in the constructor into fields that FirstFlag, SecondFlag and TiltAngle
 * return. SetUnlockState writes the same layout into the buffer but does not update those fields,
 * so the getters keep reporting what was parsed.
 */
using PRIBEVIO;
using PRIBEVIO.Messaging;

namespace DeviceMessages
{
    class UnlockDeviceResponse2 : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.UnlockDeviceResponse;

        public UnlockDeviceResponse2() : this(null)
        { }

        public UnlockDeviceResponse2(byte[] b)
            : base(b)
        {
            // With no buffer, a 6-byte payload is initialized first, and parsing still runs over
            // it.
            if (null == b)
            {
                this.Initialize(PRIBEVIO.Messaging.Messages.UnlockDeviceResponse, 6);
            }

            int offset = 6;

            byte byteA = ToByte(offset);
            // Each flag is true only when its byte is exactly 1.
            _IsLoadCellRangeValid = (byteA == 1);
            string temp = string.Format(Localization.StringTable.ja(), offset, _IsLoadCellRangeValid, byteA);
            offset++;

            byte byteB = ToByte(offset);
            _IsBypassMode = (byteB == 1);
            temp += string.Format(Localization.StringTable.JT(), offset, _IsBypassMode, byteB);

            offset++;
            _HardwareTemperature = ToFloat(offset);
            temp += string.Format(Localization.StringTable.Jt(), offset, _HardwareTemperature);
            offset += 4;

            // The built-up description is logged only when something is off: either flag is false,
            // or the float is at or below 0 or above 45.
            if (!_IsLoadCellRangeValid || !_IsBypassMode || (_HardwareTemperature <= 0) || (_HardwareTemperature > 45))
            {
                PRIBEVIO.DeviceAPI.WriteLog(temp, false, false, false, false, false);
            }
        }

        public void SetUnlockState(bool loadCellRangeValid, bool isBypassMode, float hardwareTemperature)
        {
            int offset = 6;

            buffer[offset] = loadCellRangeValid ? (byte)1 : (byte)0;
            offset++;
            buffer[offset] = isBypassMode ? (byte)1 : (byte)0;
            offset++;
            this.SetField(hardwareTemperature, offset);
            offset += 4;
        }

        bool _IsLoadCellRangeValid;

        bool _IsBypassMode;

        float _HardwareTemperature;

        public bool FirstFlag()
        {
            return _IsLoadCellRangeValid;
        }

        public bool SecondFlag()
        {
            return _IsBypassMode;
        }

        public float TiltAngle()
        {
            return _HardwareTemperature;
        }
    }
}
