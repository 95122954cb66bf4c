/*
 * Encrypts AES in CBC mode with BouncyCastle, set up from a key and IV the same way AesDecryptor
 * is. Encrypt processes each full block straight from the input, then builds the final block
 * separately and pads it with bytes equal to the pad count. Chaining state carries across Encrypt
 * calls until Reset brings back the starting IV.
 */
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;

namespace SytaTra.Helpers
{
  public abstract class AesEncryptor
  {
    CbcBlockCipher aesEncrypt;

    #region Constructors
    public AesEncryptor(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset, int keyLength, int ivLength)
    {
      var ivParams = AesUtils.MakeParams(keyBytes, keyOffset, ivBytes, ivOffset, keyLength, ivLength);

      aesEncrypt = new CbcBlockCipher(new AesEngine());
      aesEncrypt.Init(true, ivParams);
    }

    public AesEncryptor(byte[] keyBytes, byte[] ivBytes, int keyLength, int ivLength)
      : this(keyBytes, 0, ivBytes, 0, keyLength, ivLength)
    { }

    public AesEncryptor(byte[] keyAndIvBytes, int offset, int keyLength, int ivLength)
      : this(keyAndIvBytes, offset, keyAndIvBytes, offset + keyLength, keyLength, ivLength)
    { }

    public AesEncryptor(byte[] keyAndIvBytes, int keyLength, int ivLength)
      : this(keyAndIvBytes, 0, keyLength, ivLength) { }
    #endregion

    public byte[] Encrypt(byte[] input, int inputOffset, int inputLength)
    {
      System.Diagnostics.Debug.Assert(inputOffset +  inputLength <= input.Length);

      int blockSize = aesEncrypt.GetBlockSize();
      // The output is the input length rounded up to whole blocks, with at least one block so that
      // empty input still has room for a pad block.
      var outputBytes = new byte[System.Math.Max(blockSize, AesUtils.AlignToBlockSize(inputLength, blockSize))];

      int i = 0;
      // Stops before the last output block, which is built separately so it can take padding.
      for (; i < outputBytes.Length - blockSize; i += blockSize)
        aesEncrypt.ProcessBlock(input, inputOffset + i, outputBytes, i);

      int bytesToPad = inputLength - i;
      var lastBlock = new byte[blockSize];
      System.Array.Copy(input, inputOffset + i, lastBlock, 0, bytesToPad);

      // Example with 16-byte blocks: 20 input bytes give a 32-byte output, i is 16 after the loop,
      // 4 data bytes remain and 12 bytes of value 12 fill the rest of the block.
      int padSize = blockSize - bytesToPad;
      System.Diagnostics.Debug.Assert(padSize >= 0);

      if (padSize > 0)
      {
        var padValue = (byte)padSize;
        while (bytesToPad < blockSize)
          lastBlock[bytesToPad++] = padValue;
      }

      // Empty input still produces one block, made entirely of pad bytes.
      aesEncrypt.ProcessBlock(lastBlock, 0, outputBytes, i);

      return outputBytes;
    }

    public byte[] Encrypt(byte[] inputBytes)
    {
      return Encrypt(inputBytes, 0, inputBytes.Length);
    }

    public void Reset()
    {
      aesEncrypt.Reset();
    }
  }
}
