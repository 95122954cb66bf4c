using System;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the params for the delete license endpoint.
    /// </summary>
    public class DeleteLicenseParams
    {
        /// <summary>
        /// Gets or sets the license token used to delete.
        /// </summary>
        /// <value>The license token.</value>
        public Guid LicenseToken { get; set; }
    }
}
