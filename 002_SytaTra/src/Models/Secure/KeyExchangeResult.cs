using System.Linq;

namespace SytaTra.Models.Secure
{
    /// <summary>
    /// Has the result from a key exchange call.
    /// </summary>
    public class KeyExchangeResult
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key { get; set; }
    }
}
