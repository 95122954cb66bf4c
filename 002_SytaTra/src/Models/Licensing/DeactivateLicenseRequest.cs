namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the request for the deactivate license endpoint.
    /// </summary>
    public class DeactivateLicenseRequest
    {
        /// <summary>
        /// Gets or sets the license key for what is to be deactivated.
        /// </summary>
        /// <value>The license key.</value>
        public string LicenseKey { get; set; }
    }
}
