/*
 * Describes one licence with key, status, software type and machine name strings, plus nullable
 * activation and expiration times.
 */
using System;

namespace SytaTra.Models.User
{
    public class UserLicencesResult
    {
        public string LicenseKey { get; set; }
        public string LicenseStatus { get; set; }
        public string SoftwareType { get; set; }
        public string MachineName { get; set; }
        public DateTime? Activated { get; set; }
        public DateTime? Expiration { get; set; }
    }
}
