using System.Linq;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the license result from the license endpoint.
    /// </summary>
    public class ClientLicense
    {
        /// <summary>
        /// The license key
        /// </summary>
        public string LicenseKey;
        /// <summary>
        /// The software type
        /// </summary>
        public string SoftwareType;
        /// <summary>
        /// The machine information
        /// </summary>
        public string MachineInfo;
        /// <summary>
        /// The software version
        /// </summary>
        public string SoftwareVersion;
    }
}
