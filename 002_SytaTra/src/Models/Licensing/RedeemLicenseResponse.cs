using System.Linq;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the response from the Redeem License endpoint.
    /// </summary>
    public class RedeemLicenseResponse
    {
        /// <summary>
        /// Gets or sets a flag indicating success.
        /// </summary>
        /// <value>The success flag.</value>
        public bool Success { get; set; }
    }
}
