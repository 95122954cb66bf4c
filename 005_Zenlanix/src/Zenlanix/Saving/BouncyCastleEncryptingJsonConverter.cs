using Zenlanix.Tools;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenlanix.Saving
{
    /// <summary>
    /// A Json Converter for reading/writing Encryption to/from Json objects
    /// </summary>
    public class BouncyCastleEncryptingJsonConverter : JsonConverter
    {
        // Preconfigured Encryption Parameters
        public static readonly int NonceBitSize = 128;
        public static readonly int MacBitSize = 128;
        public static readonly int KeyBitSize = 256;

        // Preconfigured Password Key Derivation Parameters
        public static readonly int SaltBitSize = 128;
        public static readonly int Iterations = 10000;
        public static readonly int MinPasswordLength = 12;

        private static readonly SecureRandom Random = new SecureRandom();
        private readonly byte[] _encryptionKeyBytes;

        /// <summary>
        /// Default constructor
        /// Arrange the hashed string as the encryption key for each operation
        /// </summary>
        /// <param name="encryptionKey"> The string to use as an encryption key</param>
        public BouncyCastleEncryptingJsonConverter(string encryptionKey)
        {
            // The key string is hashed with SHA-256, so any length of string gives the 32-byte key
            // that AES-256 needs.
            if (encryptionKey == null) throw new ArgumentNullException(nameof(encryptionKey));

            using (var provider = new SHA256Managed())
            {
                _encryptionKeyBytes = provider.ComputeHash(Encoding.UTF8.GetBytes(encryptionKey));
            }
        }

        /// <summary>
        /// Write a json value to the output buffer for inclusion in a Json object
        /// </summary>
        /// <param name="writer">The target json writer</param>
        /// <param name="value">The value to be encrypted and written</param>
        /// <param name="serializer">The JsonSerializer serializing this Json object</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // CanConvert limits this converter to strings, so the cast holds.
            var svalue = (string)value;

            // Handle default (null) case
            if (string.IsNullOrEmpty(svalue))
            {
                writer.WriteNull();
                return;
            }

            
            // Encrypt the data
            var buf = SimpleEncrypt(Encoding.UTF8.GetBytes(svalue), _encryptionKeyBytes);

            using (var memStream = new MemoryStream())
            {
                // Base64 encode the byte array, output the resulting text object
                writer.WriteValue(Convert.ToBase64String(buf));
            }
        }

        /// <summary>
        /// Pull the relevant values from our encrypted json object to decrypt and load
        /// </summary>
        /// <param name="reader">The target json reader</param>
        /// <param name="objectType">The type that this JsonConverter applies to</param>
        /// <param name="existingValue">Currently unused in our implementation</param>
        /// <param name="serializer">The JsonSerializer serializing this Json object</param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            
            var input = reader.Value as string;

            // Handle default (null) case
            if (string.IsNullOrEmpty(input))
            {
                // Null or empty input is returned unchanged, without trying to decrypt.
                return reader.Value;
            }

            try
            {
                // Decode Base64 encoded input into a byte array
                var cipherText = Convert.FromBase64String(input);
                using (var memStream = new MemoryStream(cipherText, writable: false))
                using (var msOutput = new MemoryStream())
                {
                    // The associated data length is 0 here, matching WriteJson, which never passes
                    // associated data.
                    var decrypted = SimpleDecrypt(cipherText, _encryptionKeyBytes, 0);
                    // A value that fails authentication reads as null.
                    return decrypted == null ? null : Encoding.UTF8.GetString(decrypted);
                }
            }
            catch
            {
                // Bad Base64 or any other error reads as an empty string, so null and empty tell
                // these two failures apart.
                return string.Empty;
            }
        }

        /// <summary>
        /// Simple method that only allows json encryption to occur on Json involving string types
        /// </summary>
        /// <param name="objectType">The type that this JsonConverter applies to</param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        /// <summary>
        /// Encrypt the given payload using the given key
        /// </summary>
        /// <param name="secretMessage">The secret message or payload to be encrypted.</param>
        /// <param name="key">The encryption secret key.</param>
        /// <param name="nonSecretPayload">(Optional) Associated Data - Non-Secret Payload.</param>
        /// <returns>The encrypted payload</returns>
        /// <exception cref="ArgumentException">Secret Message Required!;messageArgument.</exception>
        public static byte[] SimpleEncrypt(byte[] secretMessage, byte[] key, byte[] nonSecretPayload = null)
        {
            //User Error Checks
            if (key == null || key.Length != KeyBitSize / 8)
                throw new ArgumentException(string.Format("Key needs to be {0} bit!", KeyBitSize), nameof(key));

            // Empty messages are refused; WriteJson avoids this by writing null for empty strings
            // first.
            if (secretMessage == null || secretMessage.Length == 0)
                throw new ArgumentException("Secret Message Required!", nameof(secretMessage));

            nonSecretPayload = nonSecretPayload ?? new byte[] { };

            //If we need a nonce ...
            var nonce = new byte[NonceBitSize / 8];
            // A fresh random 16-byte nonce for each call, so the same text encrypts differently
            // every time.
            Random.NextBytes(nonce, 0, nonce.Length);

            var cipher = new GcmBlockCipher(new AesEngine());
            var parameters = new AeadParameters(new KeyParameter(key), MacBitSize, nonce, nonSecretPayload);
            cipher.Init(true, parameters);

            //Generate Cipher Text With Auth Tag
            var cipherText = new byte[cipher.GetOutputSize(secretMessage.Length)];
            var len = cipher.ProcessBytes(secretMessage, 0, secretMessage.Length, cipherText, 0);
            // GCM appends the 16-byte tag, so a 5-byte message gives 21 bytes of output, and 37
            // bytes once the nonce is added.
            cipher.DoFinal(cipherText, len);

            //Assemble Message

            using (var combinedStream = new MemoryStream())
            {
                using (var binaryWriter = new BinaryWriter(combinedStream))
                {
                    //Prepend Authenticated Payload
                    binaryWriter.Write(nonSecretPayload);
                    //Prepend Nonce
                    binaryWriter.Write(nonce);
                    //Write Cipher Text
                    binaryWriter.Write(cipherText);
                }

                return combinedStream.ToArray();
            }
        }

        /// <summary>
        /// Decrypt a message using the given key.
        /// </summary>
        /// <param name="encryptedMessage">The encrypted message.</param>
        /// <param name="key">The key.</param>
        /// <param name="nonSecretPayloadLength">nonSecretPayloadLength indicates the length of the payload.
        /// This is because the payload is not encrypted, so the data stays at the beginning of the message.</param>
        /// <returns>The decrypted binary.</returns>
        /// <exception cref="ArgumentException">Encrypted Message Required!;encryptedMessage</exception>
        public static byte[] SimpleDecrypt(byte[] encryptedMessage, byte[] key, int nonSecretPayloadLength = 0)
        {
            //User Error Checks
            if (key == null || key.Length != KeyBitSize / 8)
                throw new ArgumentException(string.Format("Key needs to be {0} bit!", KeyBitSize), nameof(key));

            if (encryptedMessage == null || encryptedMessage.Length == 0)
                throw new ArgumentException("Encrypted Message Required!", nameof(encryptedMessage));

            using (var cipherStream = new MemoryStream(encryptedMessage))
            using (var cipherReader = new BinaryReader(cipherStream))
            {
                //Grab Payload
                var nonSecretPayload = cipherReader.ReadBytes(nonSecretPayloadLength);

                //Grab Nonce
                var nonce = cipherReader.ReadBytes(NonceBitSize / 8);

                var cipher = new GcmBlockCipher(new AesEngine());
                var parameters = new AeadParameters(new KeyParameter(key), MacBitSize, nonce, nonSecretPayload);
                cipher.Init(false, parameters);

                //Decrypt Cipher Text
                var cipherText = cipherReader.ReadBytes(encryptedMessage.Length - nonSecretPayloadLength - nonce.Length);
                var plainText = new byte[cipher.GetOutputSize(cipherText.Length)];

                try
                {
                    var len = cipher.ProcessBytes(cipherText, 0, cipherText.Length, plainText, 0);
                    // DoFinal checks the tag, so a wrong key or altered bytes end up in the catch
                    // below.
                    cipher.DoFinal(plainText, len);
                }
                catch (InvalidCipherTextException)
                {
                    //Return null if it doesn't authenticate
                    return null;
                }

                return plainText;
            }
        }
    }
}
