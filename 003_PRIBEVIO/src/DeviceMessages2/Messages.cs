/*
 * Defines one class per device message type; each wraps a byte buffer whose payload starts at byte
 * 6 and has typed readers and writers at fixed offsets. Every class has a parameterless
 * constructor and a constructor that wraps received bytes. The parameterless one chains to the
 * byte-array constructor with null, then calls Initialize with the message type and a payload
 * length. Each Read method walks the payload in the same order its matching Write method stores
 * fields, so the two must change together. Some replies decode their payload eagerly in the
 * constructor and cache it. Several readers log unexpected codes through DeviceAPI.WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Carries a single 16-bit code in a 2-byte payload.
    /// </summary>
    internal class NotSupportedMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.NotSupportedMessage;

        /// <summary>
        /// The base is built from null data first; Initialize then sets the type and a payload size
        /// of 2, enough for the one ushort.
        /// </summary>
        public NotSupportedMessage2()
            : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.NotSupportedMessage, 2);
        }

        public NotSupportedMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Reads the code from the first two payload bytes, at offset 6.
        /// </summary>
        public ushort Code()
        {
            int offset = 6;
            return ToUInt16(offset);
        }

        /// <summary>
        /// Writes the code at offset 6, the same place Code() reads it from.
        /// </summary>
        public void Code(ushort code)
        {
            int offset = 6;
            SetField(code, offset);
            offset += 2;
        }
    }

    /// <summary>
    /// Holds fifteen 4-byte fields packed with no gaps: two unsigned 32-bit values followed by
    /// thirteen floats.
    /// </summary>
    internal class PuttBallDataMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.PuttBallDataMessage;

        public PuttBallDataMessage2() : this(null)
        {
            // The 60-byte payload is 15 fields times 4 bytes; adding or removing a field means
            // changing this length too.
            Initialize(PRIBEVIO.Messaging.Messages.PuttBallDataMessage, 60);
        }

        public PuttBallDataMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Reads each field at a running offset that starts at 6 and grows by 4, so field k sits at
        /// 6 + 4k. For example StimpFt, the fourteenth field (k = 13), is at 6 + 52 = 58, and the
        /// last field ends at offset 66.
        /// </summary>
        public PRIBEVIO.PuttBallData ReadPuttBallData()
        {
            PRIBEVIO.PuttBallData putt_ball_data = new PRIBEVIO.PuttBallData();
            int offset = 6;
            putt_ball_data.TimeSinceContact_ms = ToUInt32(offset);
            offset += 4;
            putt_ball_data.ShotNumber = ToUInt32(offset);
            offset += 4;
            putt_ball_data.BallSpeedMPH = ToFloat(offset);
            offset += 4;
            putt_ball_data.LaunchAngleDeg = ToFloat(offset);
            offset += 4;
            putt_ball_data.LaunchSpinTotalRPM = ToFloat(offset);
            offset += 4;
            putt_ball_data.LaunchSpinAxisDeg = ToFloat(offset);
            offset += 4;
            putt_ball_data.CarryDistance_mm = ToFloat(offset);
            offset += 4;
            putt_ball_data.IdealBallSpinRPM = ToFloat(offset);
            offset += 4;
            putt_ball_data.SkidDistance_mm = ToFloat(offset);
            offset += 4;
            putt_ball_data.FullRollSpinRPM = ToFloat(offset);
            offset += 4;
            putt_ball_data.TotalEstimatedDistance_mm = ToFloat(offset);
            offset += 4;
            putt_ball_data.AzimuthDeflectionDeg = ToFloat(offset);
            offset += 4;
            putt_ball_data.DecelerationAfterRoll_mpss = ToFloat(offset);
            offset += 4;
            putt_ball_data.StimpFt = ToFloat(offset);
            offset += 4;
            putt_ball_data.TimeToFullRollSec = ToFloat(offset);
            offset += 4;
            return putt_ball_data;
        }

        /// <summary>
        /// Mirrors ReadPuttBallData field for field. Neither side stores field tags, so this order
        /// must match the reader exactly.
        /// </summary>
        public void WritePuttBallData(PRIBEVIO.PuttBallData data)
        {
            int offset = 6;
            SetField(data.TimeSinceContact_ms, offset);
            offset += 4;
            SetField(data.ShotNumber, offset);
            offset += 4;
            SetField(data.BallSpeedMPH, offset);
            offset += 4;
            SetField(data.LaunchAngleDeg, offset);
            offset += 4;
            SetField(data.LaunchSpinTotalRPM, offset);
            offset += 4;
            SetField(data.LaunchSpinAxisDeg, offset);
            offset += 4;
            SetField(data.CarryDistance_mm, offset);
            offset += 4;
            SetField(data.IdealBallSpinRPM, offset);
            offset += 4;
            SetField(data.SkidDistance_mm, offset);
            offset += 4;
            SetField(data.FullRollSpinRPM, offset);
            offset += 4;
            SetField(data.TotalEstimatedDistance_mm, offset);
            offset += 4;
            SetField(data.AzimuthDeflectionDeg, offset);
            offset += 4;
            SetField(data.DecelerationAfterRoll_mpss, offset);
            offset += 4;
            SetField(data.StimpFt, offset);
            offset += 4;
            SetField(data.TimeToFullRollSec, offset);
            offset += 4;
        }
    }

    /// <summary>
    /// Uses the same fixed-layout approach for eight 4-byte fields: two unsigned counters, then
    /// launch values and a start position as floats.
    /// </summary>
    internal class PuttBallLaunchMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.PuttBallLaunchMessage;

        public PuttBallLaunchMessage2() : this(null)
        {
            // 32 bytes = 8 fields × 4 bytes.
            Initialize(PRIBEVIO.Messaging.Messages.PuttBallLaunchMessage, 32);
        }

        public PuttBallLaunchMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Reads the eight fields at offsets 6, 10, … 34, ending at offset 38; the start position
        /// is the last three floats.
        /// </summary>
        public PRIBEVIO.PuttBallLaunch ReadPuttBallLaunch()
        {
            PRIBEVIO.PuttBallLaunch putt_ball_data = new PRIBEVIO.PuttBallLaunch();
            int offset = 6;
            putt_ball_data.TimeSinceContact_ms = ToUInt32(offset);
            offset += 4;
            putt_ball_data.ShotNumber = ToUInt32(offset);
            offset += 4;
            putt_ball_data.BallSpeedMPH = ToFloat(offset);
            offset += 4;
            putt_ball_data.LaunchAngleDeg = ToFloat(offset);
            offset += 4;
            putt_ball_data.AzimuthDeg = ToFloat(offset);
            offset += 4;
            putt_ball_data.WorldStartXmm = ToFloat(offset);
            offset += 4;
            putt_ball_data.WorldStartYmm = ToFloat(offset);
            offset += 4;
            putt_ball_data.WorldStartZmm = ToFloat(offset);
            offset += 4;
            return putt_ball_data;
        }

        /// <summary>
        /// Writes the same eight fields in the reader's order, so a written message reads back
        /// unchanged.
        /// </summary>
        public void WritePuttBallLaunch(PRIBEVIO.PuttBallLaunch data)
        {
            int offset = 6;
            SetField(data.TimeSinceContact_ms, offset);
            offset += 4;
            SetField(data.ShotNumber, offset);
            offset += 4;
            SetField(data.BallSpeedMPH, offset);
            offset += 4;
            SetField(data.LaunchAngleDeg, offset);
            offset += 4;
            SetField(data.AzimuthDeg, offset);
            offset += 4;
            SetField(data.WorldStartXmm, offset);
            offset += 4;
            SetField(data.WorldStartYmm, offset);
            offset += 4;
            SetField(data.WorldStartZmm, offset);
            offset += 4;
        }
    }

    /// <summary>
    /// Eleven 4-byte fields followed by a single trailing byte that holds the algorithm enum.
    /// </summary>
    internal class PuttDownSwingDataMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.PuttDownSwingDataMessage;

        public PuttDownSwingDataMessage2() : this(null)
        {
            // 45 bytes = 11 × 4 + 1 for the algorithm byte.
            Initialize(PRIBEVIO.Messaging.Messages.PuttDownSwingDataMessage, 45);
        }

        public PuttDownSwingDataMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Reads two uint32 counters and nine floats at 4-byte steps from offset 6, then one byte.
        /// </summary>
        public PRIBEVIO.PuttDownSwingData ReadPuttDownSwingData()
        {
            PRIBEVIO.PuttDownSwingData putt_down_swing_data = new PRIBEVIO.PuttDownSwingData();
            int offset = 6;
            putt_down_swing_data.TimeSinceContactMS = ToUInt32(offset);
            offset += 4;
            putt_down_swing_data.ShotNumber = ToUInt32(offset);
            offset += 4;
            putt_down_swing_data.ClubSpeedMPH = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.VerticalPathDeg = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.HorizontalPathDeg = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.FaceAngleDeg = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.LieDeg = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.LoftDeg = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.HorizontalImpact_mm = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.VerticalImpact_mm = ToFloat(offset);
            offset += 4;
            putt_down_swing_data.ClosingRateDegSec = ToFloat(offset);
            offset += 4;
            // The algorithm byte sits at offset 6 + 44 = 50 and is cast straight to AlgorithmType.
            // A byte with no matching enum member still produces a value, just an unnamed one.
            putt_down_swing_data.Algorithm = (PRIBEVIO.PuttDownSwingData.AlgorithmType)ToByte(offset);
            offset++;
            return putt_down_swing_data;
        }

        /// <summary>
        /// Writes in the reader's order; only the final field is stored directly into the buffer
        /// rather than through SetField.
        /// </summary>
        public void WritePuttDownSwingData(PRIBEVIO.PuttDownSwingData data)
        {
            int offset = 6;
            SetField(data.TimeSinceContactMS, offset);
            offset += 4;
            SetField(data.ShotNumber, offset);
            offset += 4;
            SetField(data.ClubSpeedMPH, offset);
            offset += 4;
            SetField(data.VerticalPathDeg, offset);
            offset += 4;
            SetField(data.HorizontalPathDeg, offset);
            offset += 4;
            SetField(data.FaceAngleDeg, offset);
            offset += 4;
            SetField(data.LieDeg, offset);
            offset += 4;
            SetField(data.LoftDeg, offset);
            offset += 4;
            SetField(data.HorizontalImpact_mm, offset);
            offset += 4;
            SetField(data.VerticalImpact_mm, offset);
            offset += 4;
            SetField(data.ClosingRateDegSec, offset);
            offset += 4;
            // Only the low byte of the enum's numeric value is stored, matching the one byte the
            // reader takes.
            buffer[offset] = (byte)data.Algorithm;
            offset++;
        }
    }

    /// <summary>
    /// Fourteen 4-byte fields: two unsigned counters, then twelve floats.
    /// </summary>
    internal class ClubDataMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.ClubDataMessage;

        public ClubDataMessage2() : this(null)
        {
            // 56 bytes = 14 × 4.
            Initialize(PRIBEVIO.Messaging.Messages.ClubDataMessage, 56);
        }

        public ClubDataMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Same running-offset scheme; ClosingRateDegSec, the last field, is at 6 + 4 × 13 = 58.
        /// </summary>
        public PRIBEVIO.ClubData ReadClubData()
        {
            PRIBEVIO.ClubData club_data = new PRIBEVIO.ClubData();
            int offset = 6;
            club_data.TimeSinceContactMS = ToUInt32(offset);
            offset += 4;
            club_data.ShotNumber = ToUInt32(offset);
            offset += 4;
            club_data.ClubSpeedMPH = ToFloat(offset);
            offset += 4;
            club_data.ClubSpeedAtImpactMPH = ToFloat(offset);
            offset += 4;
            club_data.VerticalPathDeg = ToFloat(offset);
            offset += 4;
            club_data.HorizontalPathDeg = ToFloat(offset);
            offset += 4;
            club_data.FaceAngleDeg = ToFloat(offset);
            offset += 4;
            club_data.LieDeg = ToFloat(offset);
            offset += 4;
            club_data.LoftDeg = ToFloat(offset);
            offset += 4;
            club_data.HorizontalImpact_mm = ToFloat(offset);
            offset += 4;
            club_data.VerticalImpact_mm = ToFloat(offset);
            offset += 4;
            club_data.FAxisDeg = ToFloat(offset);
            offset += 4;
            club_data.EffectiveLoftDeg = ToFloat(offset);
            offset += 4;
            club_data.ClosingRateDegSec = ToFloat(offset);
            offset += 4;
            return club_data;
        }

        /// <summary>
        /// Writes the fourteen fields in exactly the reader's order.
        /// </summary>
        public void WriteClubData(PRIBEVIO.ClubData data)
        {
            int offset = 6;
            SetField(data.TimeSinceContactMS, offset);
            offset += 4;
            SetField(data.ShotNumber, offset);
            offset += 4;
            SetField(data.ClubSpeedMPH, offset);
            offset += 4;
            SetField(data.ClubSpeedAtImpactMPH, offset);
            offset += 4;
            SetField(data.VerticalPathDeg, offset);
            offset += 4;
            SetField(data.HorizontalPathDeg, offset);
            offset += 4;
            SetField(data.FaceAngleDeg, offset);
            offset += 4;
            SetField(data.LieDeg, offset);
            offset += 4;
            SetField(data.LoftDeg, offset);
            offset += 4;
            SetField(data.HorizontalImpact_mm, offset);
            offset += 4;
            SetField(data.VerticalImpact_mm, offset);
            offset += 4;
            SetField(data.FAxisDeg, offset);
            offset += 4;
            SetField(data.EffectiveLoftDeg, offset);
            offset += 4;
            SetField(data.ClosingRateDegSec, offset);
            offset += 4;
        }
    }

    /// <summary>
    /// Carries a raw payload of whatever length the caller supplies.
    /// </summary>
    internal class DeviceDocketMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.DeviceDocketMessage;

        public DeviceDocketMessage2() : this(null)
        {
            // The 1024 here is only a starting size; SetDocketData reinitializes with the real
            // length.
            Initialize(PRIBEVIO.Messaging.Messages.DeviceDocketMessage, 1024);
        }

        public DeviceDocketMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Re-runs Initialize with data.Length before copying, so the size given to Initialize
        /// matches the copied bytes. It then copies the array to offset 6; a null array fails at
        /// data.Length.
        /// </summary>
        public void SetDocketData(byte[] data)
        {
            Initialize(PRIBEVIO.Messaging.Messages.DeviceDocketMessage, (uint)data.Length);
            Buffer.BlockCopy(data, 0, buffer, 6, data.Length);
        }
    }

    /// <summary>
    /// Holds only the header: Initialize gets a payload length of 0.
    /// </summary>
    internal class GetAltimeterMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetAltimeterMessage;
        public GetAltimeterMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetAltimeterMessage, 0);
        }

        public GetAltimeterMessage2(byte[] data) : base(data)
        {
        }
    }

    /// <summary>
    /// Altimeter reply: three floats, an unsigned 32-bit value and a flag byte.
    /// </summary>
    internal class GetAltimeterResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetAltimeterResponse;

        public GetAltimeterResponse2() : this(null)
        {
            // 17 bytes = three floats, one uint32 and one flag byte.
            Initialize(PRIBEVIO.Messaging.Messages.GetAltimeterResponse, 17u);
        }

        public GetAltimeterResponse2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Altitude, pressure and temperature are read unconditionally at 6, 10 and 14. The
        /// barometer fields at 18 and 22 are read only when the header reports the full payload.
        /// </summary>
        public PRIBEVIO.AltimeterData ReadAltimeterData()
        {
            PRIBEVIO.AltimeterData altimeterData = new PRIBEVIO.AltimeterData
            {
                AltitudeFt = ToFloat(6),
                PressureMbar = ToFloat(10),
                TemperatureDegC = ToFloat(14)
            };
            // A shorter payload, such as a 12-byte one holding just the three floats, takes
            // defaults instead: BarometerEnabled = 1 and BarometerRawData = false.
            if (SizeFromHeader() >= 17u)
            {
                altimeterData.BarometerEnabled = ToUInt32(18);
                // Any nonzero byte counts as true.
                altimeterData.BarometerRawData = ToByte(22) != 0;
            }
            else
            {
                altimeterData.BarometerEnabled = 1u;
                altimeterData.BarometerRawData = false;
            }
            return altimeterData;
        }

        /// <summary>
        /// Writes all five fields. The flag byte goes to offset 22 through Data(), the offset the
        /// reader uses.
        /// </summary>
        public void WriteAltimeterData(PRIBEVIO.AltimeterData data)
        {
            int offset = 6;
            SetField(data.AltitudeFt, offset);
            offset += 4;
            SetField(data.PressureMbar, offset);
            offset += 4;
            SetField(data.TemperatureDegC, offset);
            offset += 4;
            SetField(data.BarometerEnabled, offset);
            offset += 4;
            // Stores the bool as exactly 1 or 0.
            Data()[offset] = data.BarometerRawData ? (byte)1 : (byte)0;
            offset += 1;
        }

        /// <summary>
        /// Formats through ReadAltimeterData, so the text reflects the current buffer, including
        /// the short-payload defaults.
        /// </summary>
        public override string ToString()
        {
            return ReadAltimeterData().ToString();
        }
    }

    /// <summary>
    /// Holds only the header, with a payload length of 0.
    /// </summary>
    internal class GetDeviceInfoMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetDeviceInfoMessage;
        public GetDeviceInfoMessage2()
            : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceInfoMessage, 0);
        }

        public GetDeviceInfoMessage2(byte[] data)
            : base(data)
        {
        }
    }

    /// <summary>
    /// Device identity reply: five fixed-width text fields plus a variant byte at offset 55.
    /// </summary>
    internal class GetDeviceInfoResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetDeviceInfoResponse;

        public GetDeviceInfoResponse2()
            : this(null)
        {
            // Sets up the 57-byte payload used by WriteDeviceInfo and ReadDeviceInfo.
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceInfoResponse, 57u);
        }

        public GetDeviceInfoResponse2(byte[] data)
            : base(data)
        {
        }

        /// <summary>
        /// Reinitializes the message first, then writes each string through SetString into a fixed
        /// window: name 6–25, serial 26–33, model 34–41, date 42–50 and hardware 51–54.
        /// </summary>
        public void WriteDeviceInfo(PRIBEVIO.DeviceInfo info)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceInfoResponse, 57u);
            SetString(info.Name, buffer, 6, 20);
            SetString(info.Serial, buffer, 26, 8);
            SetString(info.Model, buffer, 34, 8);
            SetString(info.Date, buffer, 42, 9);
            SetString(info.Hardware, buffer, 51, 4);
            // Only a model equal to this string-table entry carries a variant code; every other
            // model gets 0 at offset 55.
            bool hasVariants = info.Model == Localization.StringTable.GetString188();
            if (hasVariants)
            {
                // A variant equal to one string-table entry is encoded as 1; anything else is
                // encoded as 0.
                bool isAlternateVariant = info.ModelVariant == Localization.StringTable.GetString190();
                if (isAlternateVariant)
                {
                    buffer[55] = 1;
                }
                else
                {
                    buffer[55] = 0;
                    // A variant matching neither known entry is still written as 0, so it
                    // collapses to the default code, but it is logged first.
                    bool isUnknownVariant = info.ModelVariant != Localization.StringTable.GetString1083();
                    if (isUnknownVariant)
                    {
                        PRIBEVIO.DeviceAPI.WriteLog(Localization.StringTable.GetString1084() + info.ModelVariant + Localization.StringTable.GetString1085(), false, false, false, false, false);
                    }
                }
            }
            else
            {
                buffer[55] = 0;
            }
        }

        /// <summary>
        /// Decodes each window as UTF-8 at the same offsets WriteDeviceInfo uses. It then derives
        /// ModelVariant from byte 55 and finally DeviceType.
        /// </summary>
        public PRIBEVIO.DeviceInfo ReadDeviceInfo()
        {
            PRIBEVIO.DeviceInfo deviceInfo = new PRIBEVIO.DeviceInfo();
            byte[] nameBytes = new byte[20];
            Buffer.BlockCopy(buffer, 6, nameBytes, 0, 20);
            // Every occurrence of a string-table entry is removed from the decoded text; the same
            // cleanup runs on each of the five text fields.
            deviceInfo.Name = Encoding.UTF8.GetString(nameBytes).Replace(Localization.StringTable.GetString1080(), string.Empty);
            byte[] serialBytes = new byte[8];
            Buffer.BlockCopy(buffer, 26, serialBytes, 0, 8);
            deviceInfo.Serial = Encoding.UTF8.GetString(serialBytes).Replace(Localization.StringTable.GetString1080(), string.Empty);
            byte[] modelBytes = new byte[8];
            Buffer.BlockCopy(buffer, 34, modelBytes, 0, 8);
            deviceInfo.Model = Encoding.UTF8.GetString(modelBytes).Replace(Localization.StringTable.GetString1080(), string.Empty);
            byte[] dateBytes = new byte[9];
            Buffer.BlockCopy(buffer, 42, dateBytes, 0, 9);
            deviceInfo.Date = Encoding.UTF8.GetString(dateBytes).Replace(Localization.StringTable.GetString1080(), string.Empty);
            byte[] hardwareBytes = new byte[4];
            Buffer.BlockCopy(buffer, 51, hardwareBytes, 0, 4);
            deviceInfo.Hardware = Encoding.UTF8.GetString(hardwareBytes).Replace(Localization.StringTable.GetString1080(), string.Empty);
            // The variant byte is interpreted only for the one model this entry names; other
            // models get an empty ModelVariant.
            bool hasVariants = deviceInfo.Model == Localization.StringTable.GetString188();
            if (hasVariants)
            {
                byte variantCode = buffer[55];
                // Code 1 maps to the alternate variant, and every other code maps to the default.
                // Codes other than 0 are also logged: a byte of 7 yields the default variant plus
                // a log line carrying 7.
                if (variantCode == 1)
                {
                    deviceInfo.ModelVariant = Localization.StringTable.GetString190();
                }
                else
                {
                    deviceInfo.ModelVariant = Localization.StringTable.GetString1083();
                    bool isUnknownVariant = variantCode != 0;
                    if (isUnknownVariant)
                    {
                        PRIBEVIO.DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString1086(), variantCode), false, false, false, false, false);
                    }
                }
            }
            else
            {
                deviceInfo.ModelVariant = string.Empty;
            }
            // Computed from the object itself, after every other field has been filled in.
            deviceInfo.DeviceType = deviceInfo.GetDeviceType();
            return deviceInfo;
        }
    }

    /// <summary>
    /// Carries a fixed 16-byte signature.
    /// </summary>
    internal class GetDeviceSignatureMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetDeviceSignatureMessage;

        public GetDeviceSignatureMessage2()
            : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceSignatureMessage, 16u);
        }

        public GetDeviceSignatureMessage2(byte[] data)
            : base(data)
        {
        }

        /// <summary>
        /// Copies exactly 16 bytes to offset 6 and ignores any bytes past 16. A source shorter than
        /// 16 bytes makes Buffer.BlockCopy throw.
        /// </summary>
        public void WriteSignature(byte[] signature)
        {
            Buffer.BlockCopy(signature, 0, buffer, 6, 16);
        }

        /// <summary>
        /// Returns a new 16-byte array, so changing it does not touch the message buffer.
        /// </summary>
        public byte[] ReadSignature()
        {
            byte[] signature = new byte[16];
            Buffer.BlockCopy(buffer, 6, signature, 0, 16);
            return signature;
        }
    }

    /// <summary>
    /// Variable-length signature reply.
    /// </summary>
    internal class GetDeviceSignatureResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetDeviceSignatureResponse;

        public GetDeviceSignatureResponse2()
            : this(null)
        {
            // 1024 is only a starting size; WriteSignatureResponse resizes to the real signature
            // length.
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceSignatureResponse, 1024u);
        }

        public GetDeviceSignatureResponse2(byte[] data)
            : base(data)
        {
        }

        /// <summary>
        /// Initializes with the signature's length first, so the buffer and size fit it, then
        /// copies the signature in at offset 6.
        /// </summary>
        public void WriteSignatureResponse(byte[] signature)
        {
            int length = signature.Length;
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceSignatureResponse, (uint)length);
            Buffer.BlockCopy(signature, 0, buffer, 6, length);
        }

        /// <summary>
        /// Copies the payload size from the header, but never more than the buffer holds after
        /// offset 6. For example, a header claiming 100 bytes in a 70-byte buffer yields 64 bytes.
        /// Math.Max keeps the available count at 0 for buffers under 6 bytes rather than going
        /// negative before the uint cast.
        /// </summary>
        public byte[] ReadSignatureResponse()
        {
            uint available = (uint)Math.Max(buffer.Length - 6, 0);
            uint size = Math.Min(SizeFromHeader(), available);
            byte[] signature = new byte[size];
            Buffer.BlockCopy(buffer, 6, signature, 0, (int)size);
            return signature;
        }
    }

    /// <summary>
    /// Holds only the header, with a payload length of 0.
    /// </summary>
    internal class ResetDeviceMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.ResetDeviceMessage;
        public ResetDeviceMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.ResetDeviceMessage, 0);
        }

        public ResetDeviceMessage2(byte[] data) : base(data)
        {
        }
    }

    /// <summary>
    /// Reply carrying one unsigned 32-bit result.
    /// </summary>
    internal class ResetDeviceResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.ResetDeviceResponse;

        /// <summary>
        /// Byte length of the result field; it matches the 4 passed to Initialize below.
        /// </summary>
        public const uint ResetResultLength = 4u;

        public ResetDeviceResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.ResetDeviceResponse, 4u);
        }

        public ResetDeviceResponse2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Returns the uint32 at offset 6 as is, without interpreting it.
        /// </summary>
        public uint ReadResetResult()
        {
            int offset = 6;
            return ToUInt32(offset);
        }
    }

    /// <summary>
    /// Request holding a 32-bit on/off value.
    /// </summary>
    internal class SetClubModeMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.SetClubModeMessage;
        public SetClubModeMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.SetClubModeMessage, 4);
        }

        public SetClubModeMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// True only when the 32-bit value at offset 6 equals 1; any other value, such as 3, reads
        /// as false.
        /// </summary>
        public bool ClubModeEnabled()
        {
            return BitConverter.ToUInt32(buffer, 6) == 1u;
        }

        /// <summary>
        /// Encodes true as 1 and false as 0 across all four bytes.
        /// </summary>
        public void ClubModeEnabled(bool enabled)
        {
            uint value = enabled ? 1u : 0u;
            SetField((uint)value, 6);
        }
    }

    /// <summary>
    /// Decodes the club mode once and caches it together with a validity flag.
    /// </summary>
    internal class SetClubModeResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.SetClubModeResponse;

        /// <summary>
        /// Cached copy of the uint32 at offset 6; the setter keeps it in step with the buffer.
        /// </summary>
        private uint clubMode;

        /// <summary>
        /// True when the cached mode is Enabled (1) or EnabledWithClub (3); recomputed by
        /// UpdateClubMode.
        /// </summary>
        private bool isClubModeValid;

        /// <summary>
        /// With null data the other constructor returns before reading anything. So clubMode stays
        /// 0 and isClubModeValid stays false until ClubMode(uint) is called.
        /// </summary>
        public SetClubModeResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.SetClubModeResponse, 4u);
        }

        /// <summary>
        /// For received bytes, reads the mode from offset 6 and evaluates it at once, which may
        /// write a log line.
        /// </summary>
        public SetClubModeResponse2(byte[] data) : base(data)
        {
            if (data == null)
            {
                return;
            }
            clubMode = ToUInt32(6);
            UpdateClubMode();
        }

        /// <summary>
        /// Sets the validity flag, then logs whenever the mode is anything but 1, including the
        /// valid 3. The log text picks one of two string-table entries by the flag. Mode 1 is valid
        /// and silent, mode 3 is valid but logged, and mode 2 is invalid and logged.
        /// </summary>
        public void UpdateClubMode()
        {
            // A value with no enum member, such as 4, casts without error and counts as invalid.
            ClubModeStatus status = (ClubModeStatus)(int)clubMode;
            isClubModeValid = ((status == ClubModeStatus.Enabled || status == ClubModeStatus.EnabledWithClub) ? true : false);
            bool isUnexpected = clubMode != 1;
            if (isUnexpected)
            {
                string state = (isClubModeValid ? Localization.StringTable.GetString409() : Localization.StringTable.GetString408());
                PRIBEVIO.DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString1087(), (int)status, clubMode, state), false, false, false, false, false);
            }
        }

        public uint ClubMode()
        {
            return clubMode;
        }

        /// <summary>
        /// Updates the cache and the buffer together, then re-evaluates, so ClubMode(),
        /// IsClubModeValid() and the buffer agree.
        /// </summary>
        public void ClubMode(uint value)
        {
            clubMode = value;
            SetField(value, 6);
            UpdateClubMode();
        }

        public bool IsClubModeValid()
        {
            return isClubModeValid;
        }

        /// <summary>
        /// Only Enabled and EnabledWithClub are treated as valid by UpdateClubMode; the other
        /// members just name further codes.
        /// </summary>
        private enum ClubModeStatus
        {
            NotSet = 0,
            Enabled = 1,
            Conflict = 2,
            EnabledWithClub = 3,
            Reserved5 = 5,
            Reserved10 = 10,
            Reserved13 = 13
        }
    }

    /// <summary>
    /// Request holding a single flag byte.
    /// </summary>
    internal class SetPuttingModeMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.SetPuttingModeMessage;
        public SetPuttingModeMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.SetPuttingModeMessage, 1);
        }

        public SetPuttingModeMessage2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Only a byte equal to 1 reads as enabled.
        /// </summary>
        public bool PuttingModeEnabled()
        {
            return buffer[6] == 1;
        }

        public void PuttingModeEnabled(bool enabled)
        {
            // Convert.ToByte maps true to 1 and false to 0.
            buffer[6] = Convert.ToByte(enabled);
        }
    }

    /// <summary>
    /// One-byte sleep mode reply.
    /// </summary>
    internal class GetSleepModeResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetSleepModeResponse;

        public GetSleepModeResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetSleepModeResponse, 1u);
        }

        public GetSleepModeResponse2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Byte 1 maps to sleep off with peripherals powered on. Every other value, including 0 and
        /// unknown codes, maps to the sleep-on state.
        /// </summary>
        public PRIBEVIO.Messaging.SleepMode SleepMode()
        {
            if (buffer[6] == 1)
            {
                return PRIBEVIO.Messaging.SleepMode.SleepModeOffAndPeripheralsPoweredOn;
            }
            return PRIBEVIO.Messaging.SleepMode.SleepModeOnAndTrackerPoweredDown;
        }
    }

    /// <summary>
    /// One-byte result reply to a sleep mode change.
    /// </summary>
    internal class SetSleepModeResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.SetSleepModeResponse;

        public SetSleepModeResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.SetSleepModeResponse, 1u);
        }

        public SetSleepModeResponse2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Two ValueCode members count as success. Any other byte, including values outside the
        /// enum, yields ERROR.
        /// </summary>
        public SetSleepModeResponseResult ReadSleepModeResult()
        {
            switch ((PRIBEVIO.Device.ValueCode)buffer[6])
            {
                case PRIBEVIO.Device.ValueCode.Value1:
                case PRIBEVIO.Device.ValueCode.Value3:
                    return SetSleepModeResponseResult.OK;
            }
            return SetSleepModeResponseResult.ERROR;
        }
    }
 
    /// <summary>
    /// Reply holding a raw uint32 at offset 6, read and written without interpretation.
    /// </summary>
    internal class SetPuttingModeResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.SetPuttingModeResponse;

        public SetPuttingModeResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.SetPuttingModeResponse, 4);
        }

        public SetPuttingModeResponse2(byte[] data) : base(data)
        {
        }

        public uint PuttingModeValue()
        {
            return ToUInt32(6);
        }

        public void PuttingModeValue(uint value)
        {
            SetField(value, 6);
        }
    }

    /// <summary>
    /// One-byte reply using the same flag encoding as SetPuttingModeMessage2.
    /// </summary>
    internal class GetPuttingModeResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetPuttingModeResponse;

        public GetPuttingModeResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetPuttingModeResponse, 1);
        }

        public GetPuttingModeResponse2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Only a byte equal to 1 reads as enabled.
        /// </summary>
        public bool PuttingModeEnabled()
        {
            return buffer[6] == 1;
        }

        public void PuttingModeEnabled(bool enabled)
        {
            // Writes 1 for enabled and 0 for disabled.
            buffer[6] = (byte)(enabled ? 1 : 0);
        }
    }

    /// <summary>
    /// Holds only the header, with a payload length of 0.
    /// </summary>
    internal class GetPuttingModeMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetPuttingModeMessage;
        public GetPuttingModeMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetPuttingModeMessage, 0);
        }

        public GetPuttingModeMessage2(byte[] data) : base(data)
        {
        }
    }

    /// <summary>
    /// Holds only the header, with a payload length of 0.
    /// </summary>
    internal class GetHandednessMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetHandednessMessage;
        public GetHandednessMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetHandednessMessage, 0u);
        }

        public GetHandednessMessage2(byte[] data) : base(data)
        {
        }
    }

    /// <summary>
    /// One-byte handedness reply in which 0 means right-handed and 1 means left-handed.
    /// </summary>
    internal class GetHandednessResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetHandednessResponse;

        public GetHandednessResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetHandednessResponse, 1u);
        }

        public GetHandednessResponse2(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Stores the inverse of the flag: right-handed writes 0 and left-handed writes 1.
        /// </summary>
        public void SetHandedness(bool rightHanded)
        {
            buffer[6] = Convert.ToByte(!rightHanded);
        }

        /// <summary>
        /// Treats every byte except 1 as right-handed. Any value outside 0 and 1 is logged together
        /// with the handedness it fell back to.
        /// </summary>
        public bool IsRightHanded()
        {
            byte value = buffer[6];
            bool rightHanded = value != 1;
            bool isUnexpected = value != 0 && value != 1;
            if (isUnexpected)
            {
                string text = string.Empty;
                string handedness = (rightHanded ? Localization.StringTable.GetString403() : Localization.StringTable.GetString402());
                // 255 gets its own log wording. Other unexpected values, such as 7, are logged
                // with the raw byte formatted through a string-table format string.
                bool isUnset = value == byte.MaxValue;
                if (isUnset)
                {
                    text = Localization.StringTable.GetString1088() + handedness + Localization.StringTable.GetString1089();
                }
                else
                {
                    text = Localization.StringTable.GetString1090() + value.ToString(Localization.StringTable.GetString692()) + Localization.StringTable.GetString1091() + handedness + Localization.StringTable.GetString988();
                }
                PRIBEVIO.DeviceAPI.WriteLog(text, false, false, false, false, false);
            }
            return rightHanded;
        }
    }

    /// <summary>
    /// Holds only the header, with a payload length of 0.
    /// </summary>
    internal class GetHitZoneMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetHitZoneMessage;
        public GetHitZoneMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetHitZoneMessage, 0u);
        }

        public GetHitZoneMessage2(byte[] data) : base(data)
        {
        }
    }

    /// <summary>
    /// Two hit zones, each 30 bytes. A zone holds a leading byte, a point-count byte, two 16-bit
    /// values, the zone dimensions as X and Y, and five fixed point slots of X and Y.
    /// </summary>
    internal class GetHitZoneResponse2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageType = PRIBEVIO.Messaging.Messages.GetHitZoneResponse;
        /// <summary>
        /// 60 bytes = 2 zones × 30 bytes; it matches the length passed to Initialize.
        /// </summary>
        public const uint ResponseLength = 60u;

        /// <summary>
        /// Decoded once in the constructor and replaced wholesale by the setter.
        /// </summary>
        private PRIBEVIO.HitZoneData hitZone;
        public GetHitZoneResponse2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetHitZoneResponse, 60u);
        }

        /// <summary>
        /// Starts with empty point lists, so a null or short buffer still yields an object with
        /// usable lists. Parsing needs at least 66 bytes: the payload start at 6 plus 60 payload
        /// bytes.
        /// </summary>
        public GetHitZoneResponse2(byte[] data) : base(data)
        {

            hitZone = new PRIBEVIO.HitZoneData
            {
                BallOnlyZonePoints = new List<PRIBEVIO.HitZoneData.PixelPoint>(),
                BallAndClubZonePoints = new List<PRIBEVIO.HitZoneData.PixelPoint>()
            };
            if (data == null || data.Length < 66)
            {
                return;
            }
            int offset = 6;
            // The byte at offset 6 is skipped; the writer puts 0 here for the first zone and 1 for
            // the second.
            offset++;
            byte pointCount = buffer[offset];
            offset++;
            // The two 16-bit values after the count are read and discarded; the writer fills both
            // with 0.
            ToUInt16(offset);
            offset += 2;
            ToUInt16(offset);
            offset += 2;
            hitZone.BallOnlyZoneDimensions.X = ToUInt16(offset);
            offset += 2;
            hitZone.BallOnlyZoneDimensions.Y = ToUInt16(offset);
            offset += 2;
            hitZone.BallOnlyZonePoints = new List<PRIBEVIO.HitZoneData.PixelPoint>();
            // All five slots are consumed, so the second zone always starts at offset 36. Only the
            // first pointCount slots are kept: with a count of 3, points 4 and 5 are read and
            // dropped, and a count above 5 still yields at most five points.
            for (int i = 0; i < 5; i++)
            {
                PRIBEVIO.HitZoneData.PixelPoint item = default(PRIBEVIO.HitZoneData.PixelPoint);
                item.X = ToUInt16(offset);
                offset += 2;
                item.Y = ToUInt16(offset);
                offset += 2;
                if (i < pointCount)
                {
                    hitZone.BallOnlyZonePoints.Add(item);
                }
            }
            // The second zone repeats the first zone's layout, from offset 36 through 65.
            offset++;
            pointCount = buffer[offset];
            offset++;
            ToUInt16(offset);
            offset += 2;
            ToUInt16(offset);
            offset += 2;
            hitZone.BallAndClubZoneDimensions = default(PRIBEVIO.HitZoneData.PixelPoint);
            hitZone.BallAndClubZoneDimensions.X = ToUInt16(offset);
            offset += 2;
            hitZone.BallAndClubZoneDimensions.Y = ToUInt16(offset);
            offset += 2;
            hitZone.BallAndClubZonePoints = new List<PRIBEVIO.HitZoneData.PixelPoint>();
            for (int j = 0; j < 5; j++)
            {
                PRIBEVIO.HitZoneData.PixelPoint item = default(PRIBEVIO.HitZoneData.PixelPoint);
                item.X = ToUInt16(offset);
                offset += 2;
                item.Y = ToUInt16(offset);
                offset += 2;
                if (j < pointCount)
                {
                    hitZone.BallAndClubZonePoints.Add(item);
                }
            }
        }

        public PRIBEVIO.HitZoneData HitZone()
        {
            return hitZone;
        }

        /// <summary>
        /// Writes both zones in the reader's layout. Lists shorter than five are padded with (0, 0)
        /// slots, and points beyond five are dropped. The count bytes are written as the constants
        /// 4 and 5, not the list sizes, so reading the bytes back keeps up to four ball-only points
        /// and up to five ball-and-club points.
        /// </summary>
        public void HitZone(PRIBEVIO.HitZoneData zone)
        {
            // HitZone() afterwards returns what was passed here, not a reparse of the written
            // bytes.
            hitZone = zone;
            int offset = 6;
            // step switches between 1 for the single-byte fields and 2 for the 16-bit fields.
            int step = 1;
            buffer[offset] = 0;
            offset += step;
            buffer[offset] = 4;
            offset += step;
            step = 2;
            SetField((ushort)0, offset);
            offset += step;
            SetField((ushort)0, offset);
            offset += step;
            SetField(zone.BallOnlyZoneDimensions.X, offset);
            offset += step;
            SetField(zone.BallOnlyZoneDimensions.Y, offset);
            offset += step;
            for (int i = 0; i < 5; i++)
            {
                SetField((ushort)((i < zone.BallOnlyZonePoints.Count) ? zone.BallOnlyZonePoints[i].X : 0), offset);
                offset += step;
                SetField((ushort)((i < zone.BallOnlyZonePoints.Count) ? zone.BallOnlyZonePoints[i].Y : 0), offset);
                offset += step;
            }
            step = 1;
            buffer[offset] = 1;
            offset += step;
            buffer[offset] = 5;
            offset += step;
            step = 2;
            SetField((ushort)0, offset);
            offset += step;
            SetField((ushort)0, offset);
            offset += step;
            SetField(zone.BallAndClubZoneDimensions.X, offset);
            offset += step;
            SetField(zone.BallAndClubZoneDimensions.Y, offset);
            offset += step;
            for (int j = 0; j < 5; j++)
            {
                SetField((ushort)((j < zone.BallAndClubZonePoints.Count) ? zone.BallAndClubZonePoints[j].X : 0), offset);
                offset += step;
                SetField((ushort)((j < zone.BallAndClubZonePoints.Count) ? zone.BallAndClubZonePoints[j].Y : 0), offset);
                offset += step;
            }
        }
    }

    /// <summary>
    /// Holds only the header, with a payload length of 0.
    /// </summary>
    internal class GetLastShotMessage2 : Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetLastShotMessage;
        public GetLastShotMessage2() : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetLastShotMessage, 0);
        }

        public GetLastShotMessage2(byte[] data) : base(data)
        {
        }
    }
}
