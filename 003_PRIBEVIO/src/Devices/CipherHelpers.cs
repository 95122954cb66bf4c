/*
 * Builds BouncyCastle key-and-IV parameters and rounds lengths up to whole cipher blocks for the
 * AES wrappers.
 */
using Org.BouncyCastle.Crypto.Parameters;

namespace Devices{
  internal static class CipherHelpers
  {
    internal static ParametersWithIV CreateParametersWithIV(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset, int keyLength, int ivLength)
    {
      return new ParametersWithIV(new KeyParameter(keyBytes, keyOffset, keyLength), ivBytes, ivOffset, ivLength);
    }

    internal static int RoundUpToBlockMultiple(int length, int increment)
    {
      // For example, length 20 and increment 16 give 1 block plus a remainder, so 32.
      int blocks = length / increment;
      if ((length % increment) != 0)
      {
        blocks++;
      }
      return (blocks * increment);
    }
  }
}
