/*
 * Decrypts AES in CBC mode with BouncyCastle, taking the key and IV from byte arrays at given
 * offsets and lengths. The shorter constructors all funnel into the first, which builds the
 * parameters through AesUtils.MakeParams and sets the cipher to decrypt. Decrypt runs the cipher
 * block by block, then drops trailing pad bytes when they all equal the last byte. The cipher
 * keeps its chaining state between calls, so Reset is what brings back the starting IV.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace SytaTra.Helpers;

public abstract class AesDecryptor
{
    private CbcBlockCipher aesDecrypt;

    #region Constructors
    public AesDecryptor(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset, int keyLength, int ivLength)
    {
        var ivParams = AesUtils.MakeParams(keyBytes, keyOffset, ivBytes, ivOffset, keyLength, ivLength);

        aesDecrypt = new CbcBlockCipher(new AesEngine());
        aesDecrypt.Init(false, ivParams);
    }

    public AesDecryptor(byte[] keyBytes, byte[] ivBytes, int keyLength, int ivLength)
        : this(keyBytes, 0, ivBytes, 0, keyLength, ivLength)
    { }

    /// <summary>
    /// The IV starts right after the key: with keyLength 16 and offset 4, the key is bytes 4 to 19
    /// and the IV bytes 20 to 35.
    /// </summary>
    public AesDecryptor(byte[] keyAndIvBytes, int offset, int keyLength, int ivLength)
        : this(keyAndIvBytes, offset, keyAndIvBytes, offset + keyLength, keyLength, ivLength)
    { }

    public AesDecryptor(byte[] keyAndIvBytes, int keyLength, int ivLength)
        : this(keyAndIvBytes, 0, keyLength, ivLength) { }
    #endregion

    public byte[] Decrypt(byte[] input, int inputOffset, int inputLength)
    {
        System.Diagnostics.Debug.Assert(inputOffset + inputLength <= input.Length);

        int blockSize = aesDecrypt.GetBlockSize();
        if (inputLength % blockSize != 0)
            throw new System.ArgumentException(string.Format("Input length ({0}) must be a multiple of block size ({1})", inputLength, blockSize), "inputLength");

        var result = new byte[inputLength];
        for (int i = 0; i < inputLength; i += blockSize)
            aesDecrypt.ProcessBlock(input, inputOffset + i, result, i);

        // Example: a 32-byte result ending in twelve bytes of value 12 is cut to 20 bytes; a last
        // byte of 0 runs no checks and leaves the result unchanged.
        bool isPadded = true;
        byte padLength = result[result.Length - 1]; // size of the padding
        for (int i = 0; i < padLength; i++)
        {
            if (result[result.Length - 1 - i] != padLength)
            {
                isPadded = false;
                break;
            }
        }

        if (isPadded)
            System.Array.Resize(ref result, result.Length - padLength);

        return result;
    }

    public byte[] Decrypt(byte[] input)
    {
        return Decrypt(input, 0, input.Length);
    }

    public void Reset()
    {
        aesDecrypt.Reset();
    }
}
