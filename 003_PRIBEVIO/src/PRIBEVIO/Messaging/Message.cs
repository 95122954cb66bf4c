/*
 * Holds one protocol message as a byte array: a 6-byte header, with a 2-byte type at offset 0 and
 * a 4-byte body size at offset 2, followed by the body. Subclasses either allocate the buffer
 * through Initialize or wrap received bytes through the byte[] constructor. They then read and
 * write fields at fixed offsets with the To and SetField helpers, and zero-padded text with
 * GetString and SetString. The top bit of the type marks encryption and is set or cleared in
 * place. The static helpers format types, headers and byte dumps for logging.
 */
using System;
using System.ComponentModel;
using System.Text;
using PRIBEVIO;
using Localization;
namespace PRIBEVIO.Messaging
{
    public class Message
    {
        /// <summary>
        /// MaxMessageSize bounds the body; the byte[] constructor allows 100000006 bytes, which is
        /// this limit plus HeaderSize.
        /// </summary>
        public const int MaxMessageSize = 100000000;
        public const int HeaderTypeOffset = 0;
        public const int HeaderTypeSize = 2;
        public const int HeaderSizeOffset = 2;
        public const int HeaderSizeSize = 4;
        public const int HeaderSize = 6;
        public const int DataOffset = 6;
        public const int USBBufferSize = 64;
        /// <summary>
        /// The USB offsets are the plain header offsets shifted by one byte: USBHeaderTypeOffset 1
        /// and USBHeaderSizeOffset 3 match offsets 0 and 2, and USBHeaderSize 7 is HeaderSize plus
        /// 1. USBDataSize 63 is USBBufferSize minus 1, and USBPayloadSize 57 is USBDataSize minus
        /// HeaderSize.
        /// </summary>
        public const int USBHeaderSize = 7;
        public const int USBDataSize = 63;
        public const int USBPayloadSize = 57;
        public const int USBHeaderOffset = 1;
        public const int USBHeaderTypeOffset = 1;
        public const int USBHeaderSizeOffset = 3;
        public const int MultiPacketHeaderOffset = 6;
        public const int USBMultiPacketHeaderOffset = 7;
        public const int AppKeySize = 16;
        /// <summary>
        /// Used by every instance helper. It stays null after the parameterless constructor or a
        /// null byte[] until Initialize allocates it.
        /// </summary>
        internal byte[] buffer;
        /// <summary>
        /// Rejects arrays too short for a header or longer than the maximum body plus header,
        /// logging before it throws. A null array is accepted and leaves buffer null. The array is
        /// stored rather than copied, so later writes change the caller's array.
        /// </summary>
        public Message(byte[] bytes)
        {
            if(bytes != null && bytes.Length < 6)
            {
                var s = StringTable.GetString678();
                DeviceAPI.WriteLog(s, false, false, false, false, false);
                throw new Exception(s);
            }
            if(bytes != null && bytes.Length > 100000006)
            {
                var s = StringTable.GetString679();
                DeviceAPI.WriteLog(s, false, false, false, false, false);
                throw new Exception(s);
            }
            this.buffer = bytes;
        }
        public Message()
        {
            this.buffer = null;
        }
        /// <summary>
        /// msize is checked against MaxMessageSize here because Initialize itself does no check.
        /// </summary>
        public Message(Messages mtype, uint msize)
        {
            if(msize > 100000000)
            {
                var s = StringTable.GetString680();
                DeviceAPI.WriteLog(s, false, false, false, false, false);
                throw new Exception(s);
            }
            Initialize(mtype, msize);
        }
        /// <summary>
        /// A missing or short buffer gives InvalidMessage after logging instead of throwing.
        /// </summary>
        public Messages TypeFromHeader()
        {
            if(this.buffer == null || this.buffer.Length < 6)
            {
                DeviceAPI.WriteLog(StringTable.GetString681(), false, false, false, false, false);
                return Messages.InvalidMessage;
            }
            return (Messages)BitConverter.ToUInt16(this.buffer, 0);
        }
        /// <summary>
        /// start lets callers read a header embedded in a larger array, such as the inner header at
        /// offset 6 that ToString(byte[]) reads for multi-packet messages.
        /// </summary>
        public static Messages TypeFromHeader(byte[] data, int start = 0)
        {
            if(data == null || data.Length < start + 6)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString682(), data == null ? (int?)null : data.Length, start), false, false, false, false, false);
                return Messages.InvalidMessage;
            }
            return (Messages)BitConverter.ToUInt16(data, start);
        }
        /// <summary>
        /// Returns 0 for a missing or short buffer, which cannot be told apart from a header that
        /// announces an empty body.
        /// </summary>
        public uint SizeFromHeader()
        {
            if(this.buffer == null || this.buffer.Length < 6)
            {
                DeviceAPI.WriteLog(StringTable.GetString683(), false, false, false, false, false);
                return 0;
            }
            return BitConverter.ToUInt32(this.buffer, 2);
        }
        public static uint SizeFromHeader(byte[] data, int start = 0)
        {
            if(data == null || data.Length < start + 6)
            {
                DeviceAPI.WriteLog(StringTable.GetString683(), false, false, false, false, false);
                return 0;
            }
            return BitConverter.ToUInt32(data, start + 2);
        }
        /// <summary>
        /// Allocates HeaderSize + msize bytes and writes type and size least-significant byte
        /// first. For example, type 0x0102 with size 115 gives header bytes 02 01 73 00 00 00. Any
        /// existing buffer is replaced.
        /// </summary>
        public void Initialize(Messages mtype, uint msize)
        {
            ushort type = (ushort)mtype;
            this.buffer = new byte[6 + msize];
            this.buffer[0] = (byte)(type & 0xFF);
            this.buffer[1] = (byte)((type >> 8) & 0xFF);
            this.buffer[2] = (byte)(msize & 0xFF);
            this.buffer[3] = (byte)((msize >> 8) & 0xFF);
            this.buffer[4] = (byte)((msize >> 16) & 0xFF);
            this.buffer[5] = (byte)((msize >> 24) & 0xFF);
        }
        /// <summary>
        /// The readers go through BitConverter with no bounds check of their own, so an offset too
        /// close to the end throws from BitConverter.
        /// </summary>
        public float ToFloat(int offset)
        {
            return BitConverter.ToSingle(this.buffer, offset);
        }
        public int ToInt32(int offset)
        {
            return BitConverter.ToInt32(this.buffer, offset);
        }
        public byte ToByte(int offset)
        {
            return this.buffer[offset];
        }
        public bool ToBool(int offset)
        {
            return this.buffer[offset] != 0;
        }
        public uint ToUInt32(int offset)
        {
            return BitConverter.ToUInt32(this.buffer, offset);
        }
        public UInt16 ToUInt16(int offset)
        {
            return BitConverter.ToUInt16(this.buffer, offset);
        }
        public UInt64 ToUInt64(int offset)
        {
            return BitConverter.ToUInt64(this.buffer, offset);
        }
        public Int16 ToInt16(int offset)
        {
            return BitConverter.ToInt16(this.buffer, offset);
        }
        /// <summary>
        /// A bool is copied as 4 bytes, written as the int 1 or 0.
        /// </summary>
        public void SetField(bool val, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val ? 1 : 0), 0, this.buffer, offset, 4);
        }
        /// <summary>
        /// Each writer copies BitConverter's 4 or 2 bytes to offset; the static forms write into a
        /// caller-given array instead of buffer.
        /// </summary>
        public void SetField(float val, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, this.buffer, offset, 4);
        }
        public void SetField(int val, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, this.buffer, offset, 4);
        }
        public void SetField(uint val, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, this.buffer, offset, 4);
        }
        public static void SetField(uint val, byte[] data, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 4);
        }
        public void SetField(ushort val, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, this.buffer, offset, 2);
        }
        public static void SetField(ushort val, byte[] data, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
        }
        public void SetField(short val, int offset)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(val), 0, this.buffer, offset, 2);
        }
        /// <summary>
        /// Returns the live buffer, not a copy.
        /// </summary>
        public byte[] Data()
        {
            return this.buffer;
        }
        /// <summary>
        /// Copies everything from offset to the end; MessageBody uses this with DataOffset to get
        /// the body without the header.
        /// </summary>
        public byte[] Data(int offset)
        {
            byte[] ret = new byte[this.buffer.Length - offset];
            Buffer.BlockCopy(this.buffer, offset, ret, 0, ret.Length);
            return ret;
        }
        /// <summary>
        /// Copies all of data starting at offset; BlockCopy throws if the copy would run past the
        /// buffer end.
        /// </summary>
        public void SetData(int offset, byte[] data)
        {
            Buffer.BlockCopy(data, 0, this.buffer, offset, data.Length);
        }
        public byte[] MessageBody()
        {
            return Data(DataOffset);
        }
        public void SetMessageBody(byte[] data)
        {
            SetData(DataOffset, data);
        }
        private static char[] hexDigits = {
            '0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'
        };
        /// <summary>
        /// Emits the GetString57 prefix followed by two uppercase digits, high nibble first, so
        /// 0x3C gives '3' then 'C'.
        /// </summary>
        public static string ByteToHex(byte b)
        {
            return StringTable.GetString57() + hexDigits[(b >> 4) & 0xF].ToString() + hexDigits[b & 0xF].ToString();
        }
        public static string ByteArrayToHex(byte[] byteArray, int start, int len)
        {
            string ret = string.Empty;
            for(int i = start; i < start + len; ++i)
            {
                byte outNibble = byteArray[i];
                ret += ByteToHex(outNibble);
            }
            return ret;
        }
        public static string ByteArrayToHex(byte[] byteArray)
        {
            string ret = string.Empty;
            foreach(byte outNibble in byteArray)
            {
                ret += ByteToHex(outNibble);
            }
            return ret;
        }
        /// <summary>
        /// Each char is cast to a byte before formatting; with stripNulls set, zero bytes are
        /// skipped.
        /// </summary>
        public static string StringToHex(string input, bool stripNulls = false)
        {
            string ret = StringTable.GetString57();
            foreach(char c in input)
            {
                byte b = (byte)c;
                if(!stripNulls || b != 0)
                {
                    ret += ByteToHex(b);
                }
            }
            return ret;
        }
        /// <summary>
        /// A length of -1 means up to the end of the array. Each byte becomes the char with the
        /// same code. truncateOnNull stops at the first zero byte, and visible replaces bytes
        /// outside space to tilde with '.'.
        /// </summary>
        public static string ByteArrayToString(byte[] byteArray, int offset = 0, int length = -1, bool truncateOnNull = false, bool visible = false)
        {
            if(length == -1)
            {
                length = byteArray.Length - offset;
            }
            string ret = StringTable.GetString57();
            for(int i = offset; i < offset + length; ++i)
            {
                byte outNibble = byteArray[i];
                if(truncateOnNull && outNibble == 0)
                {
                    break;
                }
                char oChar = (char)outNibble;
                if(visible)
                {
                    if(oChar < ' ' || oChar > '~')
                    {
                        oChar = '.';
                    }
                }
                ret += oChar;
            }
            return ret;
        }
        public string GetString(int offset, int size)
        {
            return GetString(this.buffer, offset, size);
        }
        /// <summary>
        /// When the buffer is too short, the formatted StringTable entry 684 message is returned in
        /// place of field text. Otherwise the text ends at the first zero byte inside the field and
        /// is decoded as ASCII, so bytes 'A','B',0,'C' with size 4 give AB.
        /// </summary>
        public static string GetString(byte[] buffer, int offset, int size)
        {
            if(buffer.Length < offset + size - 1)
            {
                return string.Format(StringTable.GetString684(), buffer.Length, offset, size);
            }
            for(int i = 0; i < size; ++i)
            {
                if(buffer[offset + i] == 0)
                {
                    size = i;
                    break;
                }
            }
            byte[] b = new byte[size];
            Buffer.BlockCopy(buffer, offset, b, 0, size);
            return System.Text.Encoding.ASCII.GetString(b);
        }
        /// <summary>
        /// Writes ASCII text into a fixed-width field and zero-fills the rest of the field. Null or
        /// empty text, a size below 1, or an offset at or past the end is logged and leaves dst
        /// unchanged. Text longer than size is logged and cut. For example, AB with size 4 at
        /// offset 6 writes 'A','B',0,0 at 6-9.
        /// </summary>
        public void SetString(string srcString, Array dst, int dstOffset, int size)
        {
            byte[] srcBytes = new byte[0];
            if(srcString != null)
            {
                srcBytes = System.Text.Encoding.ASCII.GetBytes(srcString);
            }
            int bytesToCopy = srcBytes.Length;
            if(bytesToCopy == 0)
            {
                DeviceAPI.WriteLog(StringTable.GetString685(), false, false, false, false, false);
                return;
            }
            if(size < 1)
            {
                DeviceAPI.WriteLog(StringTable.GetString686(), false, false, false, false, false);
                return;
            }
            if(bytesToCopy > size)
            {
                DeviceAPI.WriteLog(StringTable.GetString687(), false, false, false, false, false);
                bytesToCopy = size;
            }
            var destLength = dst.Length;
            if(dstOffset >= destLength)
            {
                DeviceAPI.WriteLog(StringTable.GetString688(), false, false, false, false, false);
                return;
            }
            // A field whose copied bytes would run past the end of dst is rejected.
            if(dstOffset + bytesToCopy > destLength)
            {
                DeviceAPI.WriteLog(StringTable.GetString689(), false, false, false, false, false);
                return;
            }
            Buffer.BlockCopy(srcBytes, 0, dst, dstOffset, bytesToCopy);
            for(int i = dstOffset + bytesToCopy; i < dstOffset + size; ++i)
            {
                Buffer.SetByte(dst, i, 0);
            }
        }
        /// <summary>
        /// True when the buffer holds a whole header and exactly the body the header announces.
        /// </summary>
        public bool PacketValid()
        {
            return this.buffer != null && this.buffer.Length >= HeaderSize && SizeFromHeader() == (uint)(this.buffer.Length - HeaderSize);
        }
        /// <summary>
        /// The type comes from TypeFromHeader, so a short buffer is tested as InvalidMessage.
        /// </summary>
        public bool IsEncrypted()
        {
            return IsEncrypted(TypeFromHeader());
        }
        /// <summary>
        /// MultiPacket is excluded before the Encrypted flag is tested, so that type never counts
        /// as encrypted, whatever its bits.
        /// </summary>
        public static bool IsEncrypted(Messages mtype)
        {
            return (mtype != Messages.MultiPacket && (mtype & Messages.Encrypted) != 0);
        }
        /// <summary>
        /// Sets bit 0x8000 of the type; ClearEncrypted removes it by masking with 0x7FFF.
        /// </summary>
        public static Messages SetEncrypted(Messages mtype)
        {
            mtype = (Messages)(unchecked((ushort)mtype) | 0x8000);
            return mtype;
        }
        /// <summary>
        /// The instance forms rewrite header bytes 0-1 in place through SetField(ushort), leaving
        /// the size and body untouched.
        /// </summary>
        public void SetEncrypted()
        {
            ushort mtype = (ushort)TypeFromHeader();
            mtype = (ushort)(mtype | 0x8000);
            SetField(mtype, 0);
        }
        public static Messages ClearEncrypted(Messages mtype)
        {
            mtype = (Messages)(unchecked((ushort)mtype) & 0x7FFF);
            return mtype;
        }
        public void ClearEncrypted()
        {
            ushort mtype = (ushort)TypeFromHeader();
            mtype = (ushort)(mtype & 0x7FFF);
            SetField(mtype, 0);
        }
        public override string ToString()
        {
            return Message.ToString(this.buffer);
        }
        /// <summary>
        /// An encrypted type is described by its plain type plus the StringTable entry 690 marker.
        /// </summary>
        public static string ToString(Messages mtype)
        {
            string encString = string.Empty;
            string result = string.Empty;
            if(IsEncrypted(mtype))
            {
                encString = StringTable.GetString690();
                mtype = ClearEncrypted(mtype);
            }
            result+= string.Format(StringTable.GetString691(), mtype.ToString(StringTable.GetString692()), mtype, encString);
            return result;
        }
        public static string ToString(int type)
        {
            return Message.ToString((Messages)(ushort)type);
        }
        /// <summary>
        /// For a multi-packet message, a size of 0 means the message at offset 6 carries its own
        /// header, which is described by its type and size. Any other size is reported as it
        /// stands.
        /// </summary>
        public static string ToString(byte[] bytes)
        {
            Messages type = TypeFromHeader(bytes);
            string str = ToString(type);
            if(type == Messages.MultiPacket)
            {
                var s = SizeFromHeader(bytes, 0);
                if(s == 0)
                {
                    Messages mtype = TypeFromHeader(bytes, 6);
                    uint msize = SizeFromHeader(bytes, 6);
                    str += string.Format(StringTable.GetString693(), ToString(mtype), msize);
                }
                else
                {
                    str += string.Format(StringTable.GetString694(), s);
                }
            }
            return str;
        }
        private static char ToPrintableChar(byte d)
        {
            if(d < 32 || d > 126)
            {
                return '.';
            }
            else
            {
                return (char)d;
            }
        }
        /// <summary>
        /// Dumps 32 bytes per output line, hex then characters, with each line labelled by its
        /// offset from start. A length that runs past the array is clamped to the rest of it, and a
        /// length of zero or less gives an empty string.
        /// </summary>
        public static string ByteArrayToStringAndHex(byte[] data, int start = 0, int length = -1, bool header = true)
        {
            string hexline = string.Empty;
            string chline = string.Empty;
            string output = string.Empty;
            if(length == -1 || data.Length < start + length)
            {
                length = data.Length - start;
            }
            if(length <= 0)
            {
                return output;
            }
            if(header)
            {
                output += string.Format(StringTable.GetString695(), start, length);
            }
            int lineNumber = 0;
            int bytesPerLine = 32;
            for(int i = start; i < start + length; ++i)
            {
                byte b = data[i];
                hexline += string.Format(StringTable.GetString696(), b);
                chline += string.Format(StringTable.GetString697(), ToPrintableChar(b));
                // bytesNotWrittenInLine is 0 when a full line of 32 has been collected. For length
                // 40, the first line flushes at the 32nd byte. At the last byte 8 are written and
                // 24 are missing, so the hex part is padded with 72 spaces before the line
                // labelled 32 is added.
                int bytesWrittenInLine = (i + 1 - start) % bytesPerLine;
                int bytesNotWrittenInLine = (bytesPerLine - bytesWrittenInLine) % bytesPerLine;
                bool eof = (i == (start + length - 1));
                if(bytesNotWrittenInLine == 0 || eof)
                {
                    if(bytesNotWrittenInLine != 0)
                    {
                        hexline += new string(' ', 3 * bytesNotWrittenInLine);
                    }
                    output += string.Format(StringTable.GetString698(), lineNumber, hexline, chline);
                    if(!eof)
                    {
                        // The entry 155 separator goes between lines but not after the last one.
                        output += StringTable.GetString155();
                    }
                    hexline = string.Empty;
                    chline = string.Empty;
                    lineNumber += bytesPerLine;
                }
            }
            return output;
        }
        /// <summary>
        /// Keeps only the text of e.ToString() before the first carriage return. When e or its
        /// direct inner exception is a Win32Exception, its ErrorCode is appended.
        /// </summary>
        internal static string DescribeException(Exception e)
        {
            string s = e.ToString();
            int i = s.IndexOf('\r');
            if(i != -1)
            {
                s = s.Substring(0, i);
            }
            var w = e as Win32Exception;
            if(w == null)
            {
                w = e.InnerException as Win32Exception;
            }
            if(w != null)
            {
                s += string.Format(StringTable.GetString699(), w.ErrorCode);
            }
            return s;
        }
    }
}
