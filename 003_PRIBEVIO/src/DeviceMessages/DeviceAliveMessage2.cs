/*
 * Maps a device-alive message between its byte buffer and a DeviceInfo. The parameterless
 * constructor builds an empty message with a 115-byte body. The byte[] constructor wraps received
 * bytes and only logs when the header size is neither 83 nor at least 115. WriteDeviceInfo packs
 * each DeviceInfo field at a fixed offset and ReadDeviceInfo decodes the same offsets, so the two
 * must change together. Both finish by settling ModelVariant and only then recomputing DeviceType.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Localization;
namespace DeviceMessages
{
    using PRIBEVIO;
    using PRIBEVIO.Messaging;
    internal class DeviceAliveMessage2 : Message
    {
        public const Messages MessageType = Messages.DeviceAliveMessage;
        /// <summary>
        /// Chaining to this(null) leaves buffer null, so Initialize here allocates the 121-byte
        /// buffer (6 header plus 115 body) and writes the header.
        /// </summary>
        public DeviceAliveMessage2(): this(null)
        {
            Initialize(Messages.DeviceAliveMessage, 115);
        }
        public DeviceAliveMessage2(byte[] bytes) : base(bytes)
        {
            if(buffer != null)
            {
                var siz = this.SizeFromHeader();
                // A wrong size is only logged and the message is still built. An 83-byte body
                // passes this check but is too short for the variant field that ReadDeviceInfo
                // reads at offset 89.
                if (!((siz == 83) ||
                   (siz >= 115)))
                {
                    DeviceAPI.WriteLog(StringTable.GetString995() + siz.ToString(), false, false, false, false, false);
                }
            }
        }
        /// <summary>
        /// Layout: name 6-25, serial 26-33, model 34-41, date 42-50, hardware 51-54, connection
        /// type 55, aux count 56, aux values from 57. SetString skips null or empty strings, so
        /// such fields keep what the buffer already held (zeros in a fresh message). Longer strings
        /// are cut to the field width.
        /// </summary>
        public void WriteDeviceInfo(DeviceInfo deviceInfo)
        {
            SetString(deviceInfo.Name, buffer, 6, 20);
            SetString(deviceInfo.Serial, buffer, 26, 8);
            SetString(deviceInfo.Model, buffer, 34, 8);
            SetString(deviceInfo.Date, buffer, 42, 9);
            SetString(deviceInfo.Hardware, buffer, 51, 4);
            buffer[55] = (byte)deviceInfo.ConnectionType;
            // The count goes into one byte and each aux value into two bytes, low byte first, so
            // 0x1234 becomes buffer[57]=0x34 and buffer[58]=0x12. Sixteen entries fill offsets 57
            // through 88, just below the variant field at 89.
            var auxs = deviceInfo.Aux2 as List<int>;
            buffer[56] = (byte)(auxs.Count);
            for(int i = 0; i < auxs.Count; ++i)
            {
                buffer[57 + i * 2] = (byte)(((UInt16)auxs[i]) & 0xFF);
                buffer[58 + i * 2] = (byte)((((UInt16)auxs[i]) & 0xFF00) >> 8);
            }
            // The variant is written only for the model matching StringTable entry 188, and only
            // when the buffer reaches 115 bytes. It is written before it is checked, so an
            // unexpected value stays in the buffer while deviceInfo gets the GetString979 default.
            if (deviceInfo.Model == StringTable.GetString188() && (buffer.Length >= 115))
            {
                SetString(deviceInfo.ModelVariant, buffer, 89, 32);
                if ((deviceInfo.ModelVariant != StringTable.GetString979()) &&
                    (deviceInfo.ModelVariant != StringTable.GetString190()))
                {
                    DeviceAPI.WriteLog(StringTable.GetString996(), false, false, false, false, false);
                    deviceInfo.ModelVariant = StringTable.GetString979();
                }
            }
            else
            {
                deviceInfo.ModelVariant = string.Empty;
            }
            // DeviceType is derived last, from the object as modified above.
            deviceInfo.DeviceType = deviceInfo.GetDeviceType();
        }
        /// <summary>
        /// Decodes the offsets that WriteDeviceInfo uses. Text fields are decoded as UTF-8, and
        /// every occurrence of StringTable entry 976 is removed from them.
        /// </summary>
        public DeviceInfo ReadDeviceInfo()
        {
            DeviceInfo deviceInfo = new DeviceInfo();
            byte[] nameBytes = new byte[20];
            Buffer.BlockCopy(buffer, 6, nameBytes, 0, 20);
            deviceInfo.Name = Encoding.UTF8.GetString(nameBytes).Replace(StringTable.GetString976(), string.Empty);
            byte[] serialBytes = new byte[8];
            Buffer.BlockCopy(buffer, 26, serialBytes, 0, 8);
            deviceInfo.Serial = Encoding.UTF8.GetString(serialBytes).Replace(StringTable.GetString976(), string.Empty);
            byte[] modelBytes = new byte[8];
            Buffer.BlockCopy(buffer, 34, modelBytes, 0, 8);
            deviceInfo.Model = Encoding.UTF8.GetString(modelBytes).Replace(StringTable.GetString976(), string.Empty);
            byte[] dateBytes = new byte[9];
            Buffer.BlockCopy(buffer, 42, dateBytes, 0, 9);
            deviceInfo.Date = Encoding.UTF8.GetString(dateBytes).Replace(StringTable.GetString976(), string.Empty);
            byte[] hardwareBytes = new byte[4];
            Buffer.BlockCopy(buffer, 51, hardwareBytes, 0, 4);
            // The hardware field counts as text only if its first byte is printable ASCII and the
            // other three are printable or zero. Otherwise Hardware stays empty and the first byte
            // is taken as the SystemState. For example, bytes 02 00 00 00 give SystemState 2,
            // while 'A' '1' 00 00 give Hardware text.
            bool printable = IsPrintable(hardwareBytes[0]) && IsPrintableOrZero(hardwareBytes[1]) && IsPrintableOrZero(hardwareBytes[2]) && IsPrintableOrZero(hardwareBytes[3]);
            deviceInfo.Hardware = string.Empty;
            deviceInfo.SystemState = DeviceInfo.SystemStates.SystemNa;
            if (printable)
            {
                deviceInfo.Hardware = Encoding.UTF8.GetString(hardwareBytes).Replace(StringTable.GetString976(), string.Empty);
            }
            else
            {
                deviceInfo.SystemState = (DeviceInfo.SystemStates)(hardwareBytes[0]);
            }
            ConnectionType connectionType = (ConnectionType)(buffer[55]);
            // Values 0 to 4 are kept; any byte of 5 or more becomes ConnectionUndefined.
            if ((byte)connectionType < 5)
            {
                deviceInfo.ConnectionType = connectionType;
            }
            else
            {
                deviceInfo.ConnectionType = ConnectionType.ConnectionUndefined;
            }
            deviceInfo.Aux1 = StringTable.GetString57();
            List<int> auxs = new List<int>();
            // The count byte allows up to 255 entries. Each entry is rebuilt from two bytes with
            // the low byte first, mirroring WriteDeviceInfo.
            var len = buffer[56];
            for(int i = 0; i < len; ++i)
            {
                int n = (buffer[(i * 2) + 57]) | (buffer[(i * 2) + 58] << 8);
                auxs.Add(n);
            }
            deviceInfo.Aux2 = auxs;
            // bytesAvail is the body length. An 83-byte body gives 83, which is below 115, so the
            // variant is not read; the code logs and falls back to the entry 979 default.
            var bytesAvail = buffer.Length - 6;
            if (deviceInfo.Model == StringTable.GetString188() || deviceInfo.Model == StringTable.GetString189())
            {
                if (bytesAvail >= 115)
                {
                    byte[] variantBytes = new byte[32];
                    Buffer.BlockCopy(buffer, 89, variantBytes, 0, 32);
                    deviceInfo.ModelVariant = Encoding.UTF8.GetString(variantBytes).Replace(StringTable.GetString976(), string.Empty);
                    // For the entry-189 model the variant always ends up as GetString57. For the
                    // entry-188 model only GetString979 or GetString190 is kept; anything else is
                    // logged and replaced by GetString979.
                    if (deviceInfo.Model == StringTable.GetString189())
                    {
                        if (deviceInfo.ModelVariant != StringTable.GetString57())
                        {
                            deviceInfo.ModelVariant = StringTable.GetString57();
                        }
                    }
                    else
                    {
                        if ((deviceInfo.ModelVariant != StringTable.GetString979()) &&
                            (deviceInfo.ModelVariant != StringTable.GetString190()))
                        {
                            DeviceAPI.WriteLog(StringTable.GetString997() + deviceInfo.ModelVariant + StringTable.GetString998(), false, false, false, false, false);
                            deviceInfo.ModelVariant = StringTable.GetString979();
                        }
                    }
                }
                else
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString999(), bytesAvail), false, false, false, false, false);
                    deviceInfo.ModelVariant = StringTable.GetString979();
                }
            }
            else
            {
                deviceInfo.ModelVariant = string.Empty;
            }
            deviceInfo.DeviceType = deviceInfo.GetDeviceType();
            return deviceInfo;
        }
        /// <summary>
        /// Printable means the ASCII range from space (32) to tilde (126); IsPrintableOrZero also
        /// accepts the zero byte used as field padding.
        /// </summary>
        internal static bool IsPrintable(byte d)
        {
            return 32 <= d && d <= 126;
        }
        internal static bool IsPrintableOrZero(byte d)
        {
            return d == 0 || (32 <= d && d <= 126);
        }
    }
}
