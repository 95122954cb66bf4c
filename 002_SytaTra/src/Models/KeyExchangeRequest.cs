/*
 * Request body holding a request identifier and a client public key, both as optional strings.
 */
namespace SytaTra.Models
{
    #region Public & Overriden Methods
    public class KeyExchangeRequest
    {
        public string? RequestId { get; set; }
        public string? ClientPublicKey { get; set; }
    }
    #endregion
}
