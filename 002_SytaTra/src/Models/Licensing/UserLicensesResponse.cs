using System;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the response for the User Licenses endpoint.
    /// </summary>
    public class UserLicensesResponse
    {
        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        public string LicenseKey { get; set; }
        /// <summary>
        /// Gets or sets the license status.
        /// </summary>
        /// <value>The license status.</value>
        public string LicenseStatus { get; set; }
        /// <summary>
        /// Gets or sets the type of the software.
        /// </summary>
        /// <value>The type of the software.</value>
        public string SoftwareType { get; set; }
        /// <summary>
        /// Gets or sets the name of the machine.
        /// </summary>
        /// <value>The name of the machine.</value>
        public string MachineName { get; set; }
        /// <summary>
        /// Gets or sets the activated.
        /// </summary>
        /// <value>The activated.</value>
        public DateTime? Activated { get; set; }
        /// <summary>
        /// Gets or sets the expiration.
        /// </summary>
        /// <value>The expiration.</value>
        public DateTime? Expiration { get; set; }
    }
}
