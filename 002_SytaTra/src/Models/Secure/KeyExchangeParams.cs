using System;

namespace SytaTra.Models.Secure
{
    /// <summary>
    /// Has the params for Key Exchange endpoints.
    /// </summary>
    public class KeyExchangeParams
    {
        /// <summary>
        /// Gets or sets the request identifier.
        /// </summary>
        /// <value>The request identifier.</value>
        public Guid RequestId { get; set; }
        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>The authorization token.</value>
        public Guid AuthorizationToken { get; set; }
        /// <summary>
        /// Gets or sets the client public key.
        /// </summary>
        /// <value>The client public key.</value>
        public string ClientPublicKey { get; set; }
    }
}
