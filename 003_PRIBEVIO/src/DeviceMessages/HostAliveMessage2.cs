/*
 * Builds the host-alive message: a 49-byte body behind the 6-byte header, with name at 6-25,
 * description at 26-45, code at 46-53 and a status byte at 54. The text setters go through
 * SetString, which truncates to the field width and zero-pads; status is written directly.
 */
using System;
using System.Text;
using Localization;
namespace DeviceMessages
{
    using PRIBEVIO.Messaging;
    using PRIBEVIO;
    internal class HostAliveMessage2 : Message
    {
        public const Messages MessageType = Messages.HostAliveMessage;
        public HostAliveMessage2(): this(null)
        {
            // base(null) leaves buffer null, so this branch runs for the parameterless
            // constructor. It stores each character of StringTable entry 1000, cast to a byte,
            // from offset 6 and zeroes the rest up to the buffer end at 55.
            if (buffer == null)
            {
                Initialize(Messages.HostAliveMessage, 49);
                string aliveString = StringTable.GetString1000();
                for(int i  = 6; i < 6 + aliveString.Length; ++i)
                {
                    buffer[i] = (byte)(aliveString[i - 6]);
                }
                for(int i = 6 + aliveString.Length; i < 55; ++i)
                {
                    buffer[i] = 0;
                }
            }
        }
        public HostAliveMessage2(byte[] bytes) : base(bytes)
        {
        }
        public void SetName(string s)
        {
            SetString(s, buffer, 6, 20);
        }
        public string GetName()
        {
            byte[] b = new byte[20];
            Buffer.BlockCopy(buffer, 6, b, 0, 20);
            return Encoding.UTF8.GetString(b).Replace(StringTable.GetString976(), string.Empty);
        }
        public void SetDescription(string s)
        {
            SetString(s, buffer, 26, 20);
        }
        public void SetCode(string s)
        {
            SetString(s, buffer, 46, 8);
        }
        public void SetStatus(byte v)
        {
            buffer[54] = v;
        }
    }
}
