/*
 * Wraps a BouncyCastle AES engine in CBC mode to encrypt and decrypt byte arrays, with a padding
 * scheme in which each pad byte holds the pad count. The abstract encryptor and decryptor each
 * initialize one cipher in their constructor, and their subclasses fix the key length at 16 or 32
 * bytes with a 16-byte IV. The cipher keeps its chaining state across blocks and across calls, and
 * Reset returns it to the initial IV.
 */
using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Devices;
using Localization;

namespace KeyExchangeAndAesWrapper
{
  public abstract class AesEncryptor
  {

    private CbcBlockCipher secondCEncrypt;

    public AesEncryptor(byte[] keyBytes,
        int keyOffset,
        byte[] ivBytes,
        int ivOffset,
        int keyLength,
        int ivLength)
    {
      ParametersWithIV parametersWithIV = CipherHelpers.CreateParametersWithIV(
          keyBytes,
          keyOffset,
          ivBytes,
          ivOffset,
          keyLength,
          ivLength);

      this.secondCEncrypt = new CbcBlockCipher(new AesEngine());
      this.secondCEncrypt.Init(true, parametersWithIV);
    }

    public AesEncryptor(byte[] keyBytes, byte[] ivBytes, int keyLength, int ivLength)
       : this(keyBytes, 0, ivBytes, 0, keyLength, ivLength) { }

    /// <summary>
    /// The key and IV sit back to back in one array: the key starts at offset and the IV follows
    /// right after it, so offset 0 with key length 16 puts the IV at bytes 16 to 31.
    /// </summary>
    public AesEncryptor(byte[] keyAndIvBytes, int offset, int keyLength, int ivLength)
   : this(keyAndIvBytes, offset,keyAndIvBytes, offset + keyLength, keyLength, ivLength)
    { }

    public AesEncryptor(byte[] keyAndIvBytes, int keyLength, int ivLength)
        : this(keyAndIvBytes, 0, keyLength, ivLength)
    { }

    public byte[] Encrypt(byte[] input, int inputOffset, int inputLength)
    {
      int blockSize = this.secondCEncrypt.GetBlockSize();

      // At least one block is always produced, so empty input yields a single block made entirely
      // of padding.
      byte[] output = new byte[Math.Max(blockSize, CipherHelpers.RoundUpToBlockMultiple(inputLength, blockSize))];

      int outOffset = 0;

      // Every block except the final one is encrypted straight from the input; the final one goes
      // through lastBlock so it can be padded.
      while (outOffset < (output.Length - blockSize))
      {
        this.secondCEncrypt.ProcessBlock(input, inputOffset + outOffset, output, outOffset);
        outOffset += blockSize;
      }

      // Trace for 20 input bytes and block size 16: the output is 32 bytes, the loop encrypts
      // bytes 0 to 15, leftOver is 4, and 12 bytes of value 12 fill the last block.
      int leftOver = inputLength - outOffset;
      byte[] lastBlock = new byte[blockSize];
      Array.Copy(input, inputOffset + outOffset, lastBlock, 0, leftOver);
      int padding = blockSize - leftOver;
      // When the input fills the last block exactly, padding is 0 and that block is encrypted with
      // no pad added.
      if (padding > 0)
      {
        byte paddingByte = (byte)padding;
        while (leftOver < blockSize)
        {
          lastBlock[leftOver] = paddingByte;
          leftOver++;
        }
      }
      this.secondCEncrypt.ProcessBlock(lastBlock, 0, output, outOffset);

      return output;

    }

    public byte[] Encrypt(byte[] inputBytes)
    {
      return this.Encrypt(inputBytes, 0, inputBytes.Length);
    }

    public void Reset()
    {
      secondCEncrypt.Reset();
    }

  }

  /// <summary>
  /// Uses a 16-byte key and a 16-byte IV; the single-array constructors read 32 bytes, key first.
  /// </summary>
  public sealed class Aes128Encryptor : AesEncryptor
  {

    public Aes128Encryptor(byte[] keyBytes, byte[] ivBytes)
        : base(keyBytes, ivBytes, 16, 16) { }

    public Aes128Encryptor(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset)
        : base(keyBytes, keyOffset, ivBytes, ivOffset, 16, 16) { }

    public Aes128Encryptor(byte[] keyAndIvBytes, int offset)
        : base(keyAndIvBytes, offset, 16, 16) { }

    public Aes128Encryptor(byte[] keyAndIvBytes)
        : base(keyAndIvBytes, 16, 16) { }
  }

  /// <summary>
  /// Uses a 32-byte key and a 16-byte IV, so a combined array needs 48 bytes from the offset.
  /// </summary>
  public sealed class Aes256Encryptor : AesEncryptor
  {
    public Aes256Encryptor(byte[] keyBytes, byte[] ivBytes)
        : base(keyBytes, ivBytes, 32, 16) { }

    public Aes256Encryptor(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset)
        : base(keyBytes, keyOffset, ivBytes, ivOffset, 32, 16) { }

    public Aes256Encryptor(byte[] keyAndIvBytes, int offset)
        : base(keyAndIvBytes, offset, 32, 16) { }

    public Aes256Encryptor(byte[] keyAndIvBytes)
        : base(keyAndIvBytes, 32, 16) { }
  }

  public abstract class AesDecryptor
  {

    private CbcBlockCipher secondCDecrypt;

    public AesDecryptor(byte[] keyBytes,
        int keyOffset,
        byte[] ivBytes,
        int ivOffset,
        int keyLength,
        int ivLength)
    {
      ParametersWithIV parameters = CipherHelpers.CreateParametersWithIV(keyBytes, keyOffset,
          ivBytes, ivOffset, keyLength, ivLength);

      this.secondCDecrypt = new CbcBlockCipher(new AesEngine());
      this.secondCDecrypt.Init(false, parameters);
    }

    public AesDecryptor(byte[] keyBytes, byte[] ivBytes, int keyLength, int ivLength)
    : this(keyBytes, 0, ivBytes, 0, keyLength, ivLength) { }

    public AesDecryptor(byte[] keyAndIvBytes, int offset, int keyLength, int ivLength)
        : this(keyAndIvBytes, offset, keyAndIvBytes, offset + keyLength, keyLength, ivLength)
    { }

    public AesDecryptor(byte[] keyAndIvBytes, int keyLength, int ivLength)
        : this(keyAndIvBytes, 0, keyLength, ivLength)
    { }

    public byte[] Decrypt(byte[] input, int inputOffset, int inputLength)
    {
      int blockSize = this.secondCDecrypt.GetBlockSize();
      // Input must be whole blocks; a partial block raises ArgumentException with a message from
      // the string table.
      if (inputLength % blockSize != 0)
      {
        throw new ArgumentException(string.Format(StringTable.GetString11(), inputLength, blockSize), StringTable.GetString12());
      }
      byte[] output = new byte[inputLength];
      int blockOffset = 0;
      while (blockOffset < inputLength)
      {
        this.secondCDecrypt.ProcessBlock(input, inputOffset + blockOffset, output, blockOffset);
        blockOffset += blockSize;
      }

      // Reads the last decrypted byte as the pad count and checks that many trailing bytes all
      // equal it; a final byte of 12 with 12 matching bytes trims 32 bytes to 20.
      bool isPadded = true;
      var paddingByte = output[output.Length - 1];
      for (int i = 0; i != paddingByte; ++i)
      {
        if (output[output.Length - 1 - i] != paddingByte)
        {
          isPadded = false;
          break;
        }
      }

      // If the trailing bytes don't all match, the output is returned untrimmed; a last byte of 0
      // leaves isPadded true but trims nothing.
      if (isPadded)
      {
        Array.Resize(ref output, output.Length - paddingByte);
      }

      return output;

    }

    public byte[] Decrypt(byte[] input)
    {
      return this.Decrypt(input, 0, input.Length);
    }

    public void Reset()
    {
      secondCDecrypt.Reset();
    }
  }

  public sealed class Aes128Decryptor : AesDecryptor
  {
    public Aes128Decryptor(byte[] keyBytes, byte[] ivBytes)
       : base(keyBytes, ivBytes, 16, 16) { }

    public Aes128Decryptor(byte[] keyAndIvBytes, int offset)
       : base(keyAndIvBytes, offset, 16, 16)
    { }

    public Aes128Decryptor(byte[] keyAndIvBytes)
: base(keyAndIvBytes, 16, 16)
{ }
    public Aes128Decryptor(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset)
        : base(keyBytes, keyOffset, ivBytes, ivOffset, 16, 16) { }


  }

  public sealed class Aes256Decryptor : AesDecryptor
  {
    public Aes256Decryptor(byte[] keyBytes, byte[] ivBytes)
        : base(keyBytes, ivBytes, 32, 16) { }

    public Aes256Decryptor(byte[] keyAndIvBytes, int offset)
        : base(keyAndIvBytes, offset, 32, 16) { }

    public Aes256Decryptor(byte[] keyAndIvBytes)
        : base(keyAndIvBytes, 32, 16) { }

    public Aes256Decryptor(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset)
        : base(keyBytes, keyOffset, ivBytes, ivOffset, 32, 16) { }
  }
}
