using System;
using System.Linq;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the result from the license endpoint.
    /// </summary>
    public class LicenseEncryptedResult
    {
        /// <summary>
        /// Gets or sets the license that is encrypted.
        /// </summary>
        /// <value>The license.</value>
        public string License { get; set; }
        /// <summary>
        /// Gets or sets this license GUID.
        /// </summary>
        /// <value>The unique identifier of the license activation.</value>
        public Guid LicenseActivationGuid { get; set; }
    }
}
