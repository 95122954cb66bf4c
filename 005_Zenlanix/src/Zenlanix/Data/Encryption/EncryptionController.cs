/*
 * Derives a key string and uses it for two Rijndael-based schemes over text. GetKey decrypts a
 * segment of a StreamingAssets file with DecryptBytes, keyed by the class's own name, then appends
 * the constant part, the company name and the product name. EncryptString and DecryptString pass
 * the full key through PBKDF2, which supplies both the cipher key and the IV, and wrap the result
 * in Base64. EncryptBlob and DecryptBlob instead use the first 32 key characters directly, with a
 * random IV carried in front of the ciphertext.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Zenject.Installers;

namespace Zenlanix.Data.Encryption
{
    public class EncryptionController
    {
        private const string Sqlc = "REPLACE_WITH_KEY_PART";
        private const string FileLocationPath = "cfg.dat";
        private const string Dot = ".";
        private const int BlockSize = 128;
        private const int KeySize = 256;
        private const int ByteSize = 8;
        private const int EncryptionLength = 32;
        private const int Iterations = 1000;
        private const int SerializationHeaderLength = 17;
        private const byte ArraySinglePrimitiveRecord = 15;
        private const byte PrimitiveTypeByte = 2;


        /// <summary>
        /// GetKey(true) removes every dot from the joined string and keeps the first 32 characters,
        /// which gives a 32-byte key when all of them are ASCII. If fewer than 32 characters
        /// remain, Substring throws ArgumentOutOfRangeException. GetKey() returns the whole string.
        /// </summary>
        public string GetKey(bool isUse32Key = false)
        {
            var items = new List<string>
            {
                Encoding.ASCII.GetString(DecryptBytes(ReadFileSegment(), Encoding.ASCII.GetBytes(typeof(EncryptionController).Name))),
                Sqlc,
                GlobalInstaller.ApplicationCompanyName,
                GlobalInstaller.ApplicationProductName
            };

            var temp = "";
            foreach (var item in items)
            {
                temp += item;
            }

            if (isUse32Key)
            {
                temp = temp.Replace(Dot, string.Empty);
                temp = temp.Substring(0, EncryptionLength);
            }

            return temp;
        }

        public byte[] EncryptBytes(byte[] inputBytes, byte[] keyBytes)
        {
            byte[] encryptedBytes = null;

            // The salt is the product name followed by the company name, and DecryptBytes builds
            // it the same way so it can reverse this.
            var saltBytes = Encoding.ASCII.GetBytes(GlobalInstaller.ApplicationProductName + GlobalInstaller.ApplicationCompanyName);

            using (var memoryStream = new MemoryStream())
            {
                using (var rManaged = new RijndaelManaged())
                {
                    rManaged.BlockSize = BlockSize;
                    rManaged.KeySize = KeySize;
                    var inputValue = inputBytes;
                    // PBKDF2 runs with 1000 iterations: the first 32 bytes (256/8) become the key
                    // and the next 16 bytes (128/8) the IV. The same key bytes and salt therefore
                    // always yield the same key and IV.
                    var rfc2898DeriveBytes = new Rfc2898DeriveBytes(keyBytes, saltBytes, Iterations);
                    rManaged.Key = rfc2898DeriveBytes.GetBytes(rManaged.KeySize / ByteSize);
                    rManaged.IV = rfc2898DeriveBytes.GetBytes(rManaged.BlockSize / ByteSize);

                    rManaged.Mode = CipherMode.CBC;
                    rManaged.Padding = PaddingMode.PKCS7;

                    using (var cStream = new CryptoStream(memoryStream, rManaged.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cStream.Write(inputValue, 0, inputValue.Length);
                        // Closing the crypto stream writes the final PKCS7-padded block; reading
                        // the memory stream before this would lose that block.
                        cStream.Close();
                    }

                    encryptedBytes = memoryStream.ToArray();
                }
            }

            return encryptedBytes;
        }

        public byte[] DecryptBytes(byte[] inputBytes,byte[] keyBytes)
        {
            byte[] decryptedBytes = null;

            var saltBytes = Encoding.ASCII.GetBytes(GlobalInstaller.ApplicationProductName + GlobalInstaller.ApplicationCompanyName);

            using (var memoryStream = new MemoryStream())
            {
                using (var rManaged = new RijndaelManaged())
                {
                    rManaged.BlockSize = BlockSize;
                    rManaged.KeySize = KeySize;
                    var inputValue = inputBytes;
                    var rfc2898DeriveBytes = new Rfc2898DeriveBytes(keyBytes, saltBytes, Iterations);
                    rManaged.Key = rfc2898DeriveBytes.GetBytes(rManaged.KeySize / ByteSize);
                    rManaged.IV = rfc2898DeriveBytes.GetBytes(rManaged.BlockSize / ByteSize);

                    rManaged.Mode = CipherMode.CBC;
                    rManaged.Padding = PaddingMode.PKCS7;

                    using (var cryptoStream = new CryptoStream(memoryStream, rManaged.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(inputValue, 0, inputValue.Length);
                        // Closing flushes the last block and strips the padding; a wrong key or
                        // damaged input normally surfaces here as a CryptographicException.
                        cryptoStream.Close();
                    }

                    decryptedBytes = memoryStream.ToArray();
                }
            }

            return decryptedBytes;
        }

        public string EncryptString(string value)
        {
            // This uses the untrimmed key. ASCII encoding turns any non-ASCII character of the
            // value into '?', so such text does not come back unchanged.
            var keyBytes = Encoding.ASCII.GetBytes(GetKey());
            var plainBytes = Encoding.ASCII.GetBytes(value);
            var encryptedString = Convert.ToBase64String(EncryptBytes(plainBytes, keyBytes));

            return encryptedString;
        }

        public string DecryptString(string encryptedString)
        {
            var keyBytes = Encoding.ASCII.GetBytes(GetKey());
            var plainBytes = Convert.FromBase64String(encryptedString);
            var value = Encoding.ASCII.GetString(DecryptBytes(plainBytes, keyBytes));

            return value;
        }

        private byte[] ReadFileSegment()
        {
            // FileMode.Open throws if the file is absent, and disposing the reader also closes the
            // file stream.
            string path = Path.Combine(GlobalInstaller.ApplicationStreamingAssetsPath, FileLocationPath);
            using (var reader = new BinaryReader(new FileStream(path, FileMode.Open)))
            {
                // The file holds a serialized byte array: a fixed header followed by one primitive array record.
                reader.ReadBytes(SerializationHeaderLength);
                if (reader.ReadByte() != ArraySinglePrimitiveRecord)
                {
                    throw new InvalidDataException("Unexpected config file format");
                }

                // Skips one Int32 that comes before the array length.
                reader.ReadInt32();
                var length = reader.ReadInt32();
                if (reader.ReadByte() != PrimitiveTypeByte)
                {
                    throw new InvalidDataException("Unexpected config file format");
                }

                // Returns the declared number of bytes, or fewer if the file ends early.
                return reader.ReadBytes(length);
            }
        }
        
        /// <summary>
        /// The output is the 16-byte IV followed by the ciphertext, Base64-encoded as a whole, and
        /// DecryptBlob relies on that order. A null or empty input throws ArgumentNullException.
        /// </summary>
        public string EncryptBlob(string plainText)
        {
            if (plainText == null || plainText.Length <= 0)
            {
                throw new ArgumentNullException("Can't encrypt performance fitting DB");
            }
            
            byte[] encrypted;

            using(Rijndael rijAlg = Rijndael.Create())
            {
                var key = GetKey(true);
                // The IV is the random one Rijndael.Create generates, so encrypting the same text
                // twice gives different output.
                rijAlg.Key = Encoding.UTF8.GetBytes(key);
                ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                using(MemoryStream msEncrypt = new MemoryStream())
                {
                    using(CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using(StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        // The IV is written straight to the memory stream first, because the
                        // StreamWriter and CryptoStream only push ciphertext into it when they
                        // flush on disposal.
                        msEncrypt.Write(rijAlg.IV, 0, rijAlg.IV.Length);
                        swEncrypt.Write(plainText);
                    }

                    encrypted = msEncrypt.ToArray();
                }
            }

            var str = Convert.ToBase64String(encrypted);
            return str;
        }

        public string DecryptBlob(string cipherText)
        {
            if (cipherText == null || cipherText.Length <= 0)
            {
                throw new ArgumentNullException("Can't decrypt performance fitting DB");
            }

            string plaintext = null;

            using(Rijndael rijAlg = Rijndael.Create())
            {
                var key = GetKey(true);
                rijAlg.Key = Encoding.UTF8.GetBytes(key);
                using(MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    // Sixteen bytes matches the default 128-bit block size used when the blob was
                    // encrypted.
                    var iv = new byte[16];
                    msDecrypt.Read(iv, 0, iv.Length);
                    rijAlg.IV = iv;
                    // Create a decrytor to perform the stream transform.
                    ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                    // Create the streams used for decryption.
                    using(CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using(StreamReader strReader = new StreamReader(csDecrypt))
                    {
                        // Read the decrypted bytes from the decrypting stream and place them in a string.
                        plaintext = strReader.ReadToEnd();
                    }
                }
            }
            
            return plaintext;
        }
    }
}
