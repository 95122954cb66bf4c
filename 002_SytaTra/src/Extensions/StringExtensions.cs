/*
 * Parses each pair of hex digits into a byte, so "0AFF" gives {0x0A, 0xFF}; an odd length makes
 * the last Substring throw.
 */
using System;
using System.Linq;

namespace SytaTra.Extensions
{
    public static class StringExtensions
    {
        public static byte[] HexToByteArray(this string s)
        {
            return Enumerable.Range(0, s.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(s.Substring(x, 2), 16)).ToArray();
        }
    }
}
