using System;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the User Licenses Params to pass to the endpoint.
    /// </summary>
    public class UserLicensesParams
    {
        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>The authorization token.</value>
        public Guid AuthorizationToken { get; set; }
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
    }
}
