/*
 * Builds a random string of the given length from 26 uppercase letters and 10 digits. Each
 * non-zero random byte is mapped by remainder, so byte 37 maps to index 1, which is B. A size of
 * zero gives an empty string.
 */
using System.Security.Cryptography;
using System.Text;

namespace SytaTra.Helpers
{
    public static class StringHelper
    {
        public static string GetRandomAlphanumericString(int size)
        {
            byte[] data = new byte[size];
            char[] chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".ToCharArray();
            StringBuilder rs = new StringBuilder(size);
            using (RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider())
                crypto.GetNonZeroBytes(data);
            foreach (byte @byte in data)
                rs.Append(chars[@byte % chars.Length]);
            return rs.ToString();
        }
    }
}
