namespace CydeRel.Services
{
    /// <summary>
    /// Interface for the HTTP service configuration
    /// </summary>
    public interface IHttpServiceConfiguration
    {
        /// <summary>
        /// Gets the service base URL.
        /// </summary>
        /// <value>
        /// The service base URL.
        /// </value>
        string ServiceBaseUrl { get; }
    }
}
