/*
 * Turns bytes into uppercase hex: {0x0A, 0xFF} gives 0AFF by default, or 0A-FF when keepDashes is
 * true.
 */
using System;

namespace SytaTra.Extensions
{
    public static class ByteExtensions
    {
        public static string AsHexString(this byte[] bytes, bool keepDashes = false)
        {
            var hexEncodedString = BitConverter.ToString(bytes);

            return keepDashes ? hexEncodedString : hexEncodedString.Replace("-","");
        }
    }
}
