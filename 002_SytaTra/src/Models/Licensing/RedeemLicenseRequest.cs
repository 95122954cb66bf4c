namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the request for the redeem course license endpoint.
    /// </summary>
    public class RedeemLicenseRequest
    {
        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        public string LicenseKey { get; set; }
    }
}
