/*
 * Builds BouncyCastle key-and-IV parameters from slices of byte arrays, and rounds sizes up to a
 * whole number of cipher blocks.
 */
using Org.BouncyCastle.Crypto.Parameters;

namespace SytaTra.Helpers;
internal static class AesUtils
{
    internal static ParametersWithIV MakeParams(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset, int keyLength, int ivLength)
    {
        var keyParams = new KeyParameter(keyBytes, keyOffset, keyLength);
        return new ParametersWithIV(keyParams, ivBytes, ivOffset, ivLength);
    }

    /// <summary>
    /// Example: size 20 with block 16 gives 32; size 0 gives 0.
    /// </summary>
    internal static int AlignToBlockSize(int size, int blockSize)
    {
        var blocks = size / blockSize;
        if (size % blockSize != 0)
            ++blocks;

        return blocks * blockSize;
    }
}
