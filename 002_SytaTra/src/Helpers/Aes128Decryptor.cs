/*
 * Fixes AES decryption to a 16-byte key and a 16-byte IV and hands both lengths to AesDecryptor;
 * the constructors differ only in where key and IV sit in the caller's arrays.
 */
namespace SytaTra.Helpers
{
  public sealed class Aes128Decryptor : AesDecryptor
  {
    private const int KEY_LENGTH = 16;
    private const int IV_LENGTH = 16;

    #region Constructors
    public Aes128Decryptor(byte[] keyBytes, int keyOffset, byte[] ivBytes, int ivOffset)
      : base(keyBytes, keyOffset, ivBytes, ivOffset, KEY_LENGTH, IV_LENGTH)
    { }

    public Aes128Decryptor(byte[] keyBytes, byte[] ivBytes)
      : base(keyBytes, ivBytes, KEY_LENGTH, IV_LENGTH)
    { }

    /// <summary>
    /// Key and IV share one array: the key starts at offset and the IV follows it, so 32 bytes are
    /// read from offset.
    /// </summary>
    public Aes128Decryptor(byte[] keyAndIvBytes, int offset)
      : base(keyAndIvBytes, offset, KEY_LENGTH, IV_LENGTH)
    { }

    public Aes128Decryptor(byte[] keyAndIvBytes)
      : base(keyAndIvBytes, KEY_LENGTH, IV_LENGTH)
    { }
    #endregion
  }
}
