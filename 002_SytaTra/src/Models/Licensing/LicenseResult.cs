using System;
using System.Linq;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the result from the license endpoint.
    /// </summary>
    public class LicenseResult
    {
        /// <summary>
        /// Gets or sets the server UTC.
        /// </summary>
        /// <value>The server UTC.</value>
        public DateTime ServerUTC { get; set; }
        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        public string LicenseKey { get; set; }
        /// <summary>
        /// Gets or sets the tracking ID.
        /// </summary>
        /// <value>The tracking ID.</value>
        public string TrackingID { get; set; }
        /// <summary>
        /// Gets or sets the expiration.
        /// </summary>
        /// <value>The expiration.</value>
        public DateTime? Expiration { get; set; }
    }
}
