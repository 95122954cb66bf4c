/*
 * Encrypts and decrypts JSON payloads with AES-CBC, using a key agreed with the secure service
 * through an elliptic-curve Diffie-Hellman exchange. KeyExchange makes a new request id, sends the
 * client public key with it, derives the shared secret, and stores that secret both as the current
 * client key and under the request id. The request id's 16 bytes also serve as the IV. The
 * token-based methods start an exchange on first use. Decrypting by request id uses that request's
 * stored key once and falls back to the current client key.
 */
using SytaTra.Helpers;
using SytaTra.Models;
using SytaTra.Models.Secure;
using SytaTra.Services.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using SytaTra.Extensions;
namespace SytaTra.Services
{
    public class CryptoService : ICryptoService
    {
        private readonly ISecureService _secureService;
        public CryptoService(ISecureService secureService)
        {
            _secureService = secureService;
        }
        public Guid RequestId { get; private set; }
        /// <summary>
        /// Hex form of the latest shared secret. While it is empty, GetCryptoServiceProvider runs a
        /// key exchange first.
        /// </summary>
        private string _clientSymmetricKey = string.Empty;
        /// <summary>
        /// Shared secrets kept per request id, so a reply can still be decrypted after a later
        /// exchange has replaced _clientSymmetricKey.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> _requestSymmetricKeys = new ConcurrentDictionary<Guid, string>();
        /// <summary>
        /// Decodes the Base64 input, decrypts it with the current key and the RequestId IV, then
        /// deserializes the text into T. Input that is not valid Base64 throws FormatException
        /// before any key exchange runs.
        /// </summary>
        public async Task<T> DecryptJsonToObject<T>(string encryptedMessageJson, Guid authorizationToken)
        {
            var encryptedBytes = Convert.FromBase64String(encryptedMessageJson);
            using var cryptoServiceProvider = await GetCryptoServiceProvider(authorizationToken).ConfigureAwait(false);
            await using var msDecrypt = new MemoryStream(encryptedBytes);
            await using var csDecrypt = new CryptoStream(msDecrypt, cryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Read);
            using var srDecrypt = new StreamReader(csDecrypt);
            var plaintext = await srDecrypt.ReadToEndAsync().ConfigureAwait(false);
            csDecrypt.Close();
            return JsonConvert.DeserializeObject<T>(plaintext);
        }

        public async Task<string> EncryptObject<T>(T obj, Guid authorizationToken)
        {
            var serializedData = JsonConvert.SerializeObject(obj);
            var unencryptedBytes = Encoding.UTF8.GetBytes(serializedData);
            using var cryptoServiceProvider = await GetCryptoServiceProvider(authorizationToken).ConfigureAwait(false);

            await using var msEncrypt = new MemoryStream();
            await using var csEncrypt = new CryptoStream(msEncrypt, cryptoServiceProvider.CreateEncryptor(), CryptoStreamMode.Write);
            csEncrypt.Write(unencryptedBytes, 0, unencryptedBytes.Length);
            // Closing the crypto stream writes the final PKCS7-padded block into msEncrypt;
            // reading the array earlier would lose it. For example, 20 bytes of JSON become 32
            // bytes of ciphertext.
            csEncrypt.Close();
            var encryptedBytes = msEncrypt.ToArray();
            var encryptedMessage = Convert.ToBase64String(encryptedBytes);
            return encryptedMessage;
        }

        /// <summary>
        /// A Guid is 16 bytes, which is exactly the AES block size that CBC needs for an IV. The
        /// hex key length sets the AES size, so 64 hex characters give a 32-byte, 256-bit key. The
        /// caller disposes the returned provider.
        /// </summary>
        private async Task<AesCryptoServiceProvider> GetCryptoServiceProvider(Guid authorizationToken)
        {
            if (string.IsNullOrWhiteSpace(_clientSymmetricKey))
            {
                await KeyExchange(authorizationToken).ConfigureAwait(false);
            }
            var cryptoServiceProvider = new AesCryptoServiceProvider()
            {
                Key = _clientSymmetricKey.HexToByteArray(),
                IV = RequestId.ToByteArray(),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };
            return cryptoServiceProvider;
        }

        public async Task<Guid> KeyExchange(Guid authorizationToken)
        {
            var keyService = new Helpers.ECDiffieHellmanCng();
            var clientPublicKey = keyService.GetPublicKeyBytesForSecureAPI().AsHexString();
            var requestId = Guid.NewGuid();
            // RequestId is set before the remote call, so the IV changes even if the exchange then
            // fails.
            RequestId = requestId;
            KeyExchangeResult key = await _secureService.KeyExchange(new KeyExchangeParams
            {
                RequestId = requestId,
                AuthorizationToken = authorizationToken,
                ClientPublicKey = clientPublicKey
            }).ConfigureAwait(false);
            // The service's public key arrives as hex and is combined with this side's private key
            // to give the shared secret.
            byte[] keyBytes = key.Key.HexToByteArray();
            var dhPrivateKey = keyService.GenerateSharedSecretSecureAPI(keyBytes);
            var symmetricKey = dhPrivateKey.AsHexString();
            _requestSymmetricKeys[requestId] = symmetricKey;
            _clientSymmetricKey = symmetricKey;
            return requestId;
        }

        public async Task<T> DecryptJsonToObject<T>(Guid requestId, string encryptedMessageJson)
        {
            // TryRemove makes each per-request key usable once; a second call for the same id
            // falls back to the current client key.
            var symmetricKey = _requestSymmetricKeys.TryRemove(requestId, out var requestKey) ? requestKey : _clientSymmetricKey;
            return await DecryptJsonToObject<T>(symmetricKey, requestId, encryptedMessageJson);
        }

        public async Task<T> DecryptJsonToObject<T>(string serverPrivateKeyHex,Guid requestId, string encryptedMessageJson)
        {
            // Quote characters are stripped so a body sent as a JSON string, such as "\"AbC=\"",
            // decodes as plain Base64.
            var encryptedBytes = Convert.FromBase64String(encryptedMessageJson.Replace("\"",""));
            byte[] key = serverPrivateKeyHex.HexToByteArray();
            byte[] iv = requestId.ToByteArray();

            using var aesAlg = new AesCryptoServiceProvider()
            {
                Key = key,
                IV = iv,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };
            await using var msDecrypt = new MemoryStream(encryptedBytes);
            await using var csDecrypt = new CryptoStream(msDecrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Read);
            using var srDecrypt = new StreamReader(csDecrypt);
            var plaintext = await srDecrypt.ReadToEndAsync().ConfigureAwait(false);
            csDecrypt.Close();
            return JsonConvert.DeserializeObject<T>(plaintext);
        }
    }
}
