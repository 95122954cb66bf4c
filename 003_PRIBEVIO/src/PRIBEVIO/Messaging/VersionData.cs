/*
 * Holds firmware version numbers and formats them for display. ToString builds the main version
 * from the major, minor, release and build numbers. It uses two flag bits of FirmwareSpare1 to
 * pick the format and add suffixes, and in detail mode appends FirmwareSpare2 and FirmwareSpare3
 * as dotted quads.
 */
using Localization;
namespace PRIBEVIO.Messaging
{
    public class VersionData
    {
        private uint majorNumber = 0;
        private uint minorNumber = 0;
        private uint releaseNumber = 0;
        private uint buildNumber = 0;
        private uint spare1 = 0;
        private uint spare2 = 0;
        private uint spare3 = 0;
        public uint FirmwareMajorNumber
        {
            get { return majorNumber; }
            set { majorNumber = value; }
        }
        public uint FirmwareMinorNumber
        {
            get { return minorNumber; }
            set { minorNumber = value; }
        }
        public uint FirmwareReleaseNumber
        {
            get { return releaseNumber; }
            set { releaseNumber = value; }
        }
        public uint FirmwareBuildNumber
        {
            get { return buildNumber; }
            set { buildNumber = value; }
        }
        public uint FirmwareSpare1
        {
            get { return spare1; }
            set { spare1 = value; }
        }
        public uint FirmwareSpare2
        {
            get { return spare2; }
            set { spare2 = value; }
        }
        public uint FirmwareSpare3
        {
            get { return spare3; }
            set { spare3 = value; }
        }
        /// <summary>
        /// The licence state (Device.LicenseTypes) that Device.GetVersionAsync checks; 0 is a
        /// valid licence.
        /// </summary>
        public uint Type { get; set; }
        /// <summary>
        /// Prints the four bytes from most to least significant, separated by StringTable entry
        /// 700, so 0x01020304 prints 1, 2, 3 and 4 in that order.
        /// </summary>
        private string FormatDottedQuad(uint value)
        {
            return (((byte)(value >> 24)).ToString() +
                    StringTable.GetString700() + ((byte)(value >> 16)).ToString() +
                    StringTable.GetString700() + ((byte)(value >> 8)).ToString() +
                    StringTable.GetString700() + ((byte)(value)).ToString());
        }
        /// <summary>
        /// Bit 0 of FirmwareSpare1 (exportBuild) adds the entry 703 suffix. Bit 1 (yyyyReleaseYear)
        /// switches to format 701 with 2000 added to the major number, and adds the entry 704
        /// suffix. For example, Spare1 = 2 with major 23 formats the first number as 2023. In
        /// detail mode, Spare2 or Spare3 is left out when it is zero.
        /// </summary>
        public string ToString(bool detail = false)
        {
            bool exportBuild = ((((FirmwareSpare1) & (0x1)) != (0)));
            bool yyyyReleaseYear = ((((FirmwareSpare1) & (0x2)) != (0)));
            string rval = StringTable.GetString57();
            if(yyyyReleaseYear)
            {
                rval = string.Format(StringTable.GetString701(), FirmwareMajorNumber + 2000, FirmwareMinorNumber, FirmwareReleaseNumber, FirmwareBuildNumber);
            }
            else
            {
                rval = string.Format(StringTable.GetString702(), FirmwareMajorNumber, FirmwareMinorNumber, FirmwareReleaseNumber, FirmwareBuildNumber);
            }
            if(exportBuild)
            {
                rval += StringTable.GetString703();
            }
            if(yyyyReleaseYear)
            {
                rval += StringTable.GetString704();
            }
            if (detail)
            {
                if(FirmwareSpare2 != 0)
                {
                    rval += StringTable.GetString705() + FormatDottedQuad(FirmwareSpare2);
                }
                if(FirmwareSpare3 != 0)
                {
                    rval += StringTable.GetString706() + FormatDottedQuad(FirmwareSpare3);
                }
            }
            return rval;
        }
     }
}
