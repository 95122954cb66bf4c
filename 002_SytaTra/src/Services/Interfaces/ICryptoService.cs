using SytaTra.Models;
using SytaTra.Models.Secure;
using System;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// CryptoService's public surface.
    /// </summary>
    public interface ICryptoService
    {
        Guid RequestId { get; }

        Task<T> DecryptJsonToObject<T>(string encryptedMessageJson, Guid authorizationToken);

        Task<string> EncryptObject<T>(T obj, Guid authorizationToken);

        Task<Guid> KeyExchange(Guid authorizationToken);

        /// <summary>
        /// The three DecryptJsonToObject overloads differ in what they take: a token, a request id,
        /// or a request id plus a server private key in hex.
        /// </summary>
        Task<T> DecryptJsonToObject<T>(Guid requestId, string encryptedMessageJson);

        Task<T> DecryptJsonToObject<T>(string serverPrivateKeyHex,Guid requestId, string encryptedMessageJson);
    }
}
