namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has license request.
    /// </summary>
    class LicenseRequest
    {
        /// <summary>
        /// Gets or sets the request identifier.
        /// </summary>
        /// <value>The request identifier.</value>
        public string RequestID { get; set; }
        /// <summary>
        /// Gets or sets the license.
        /// </summary>
        /// <value>The license.</value>
        public string License { get; set; }
    }
}
