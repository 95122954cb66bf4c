/*
 * Reads and writes firmware version data as five 32-bit fields from offset 6, which fill the
 * 20-byte payload: a packed version word, then a build number and three spare values.
 */
using PRIBEVIO;
using PRIBEVIO.Messaging;

namespace DeviceMessages
{
    class VersionResponse : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetVersionResponse;
        public const uint PayloadLength = 20;

        public VersionResponse() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.GetVersionResponse, PayloadLength);
        }

        public VersionResponse(byte[] b) : base(b)
        { }

        public PRIBEVIO.Messaging.VersionData GetVersion()
        {
            PRIBEVIO.Messaging.VersionData vd = new PRIBEVIO.Messaging.VersionData();

            // Packed layout: major in bits 24–31, minor in bits 16–23, and release in bits 0–15;
            // for example, 0x0102000A gives major 1, minor 2 and release 10.
            uint packed = ToUInt32(6);
            vd.FirmwareMajorNumber = (packed >> 24) & 0xff;
            vd.FirmwareMinorNumber = (packed >> 16) & 0xff;
            vd.FirmwareReleaseNumber = (packed) & 0xffff;

            vd.FirmwareBuildNumber = ToUInt32(10);
            vd.FirmwareSpare1 = ToUInt32(14);
            vd.FirmwareSpare2 = ToUInt32(18);
            vd.FirmwareSpare3 = ToUInt32(22);

            return vd;
        }

        public void SetVersion(PRIBEVIO.Messaging.VersionData vd)
        {
            uint packed = 0;
            // Values round-trip only when major and minor fit in 8 bits and release fits in 16,
            // because the word is built by OR without masking.
            packed |= vd.FirmwareMajorNumber << 24;
            packed |= vd.FirmwareMinorNumber << 16;
            packed |= vd.FirmwareReleaseNumber;
            SetField(packed, 6);

            SetField(vd.FirmwareBuildNumber, 10);
            SetField(vd.FirmwareSpare1, 14);
            SetField(vd.FirmwareSpare2, 18);
            SetField(vd.FirmwareSpare3, 22);
        }

        public string FormatVersion(bool includeBuild = false)
        {
            return this.GetVersion().ToString(includeBuild);
        }
    }
}
