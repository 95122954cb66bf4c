using System;
using System.Threading.Tasks;
using SytaTra.Models.Secure;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// SecureService's public surface.
    /// </summary>
    public interface ISecureService
    {
        /// <summary>
        /// Takes a params object, whereas ICryptoService.KeyExchange takes only a token.
        /// </summary>
        Task<KeyExchangeResult> KeyExchange(KeyExchangeParams keyExchangeParams);
    }
}
