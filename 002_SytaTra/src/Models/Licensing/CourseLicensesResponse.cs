using System;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the response for the Course Licenses endpoint.
    /// </summary>
    public class CourseLicensesResponse
    {
        /// <summary>
        /// Gets or sets the GUID of the course license.
        /// </summary>
        /// <value>The GUID of the course license.</value>
        public Guid? CourseLicenseGuid { get; set; }
        /// <summary>
        /// Gets or sets the GUID of the course.
        /// </summary>
        /// <value>The GUID of the course.</value>
        public Guid CourseGuid { get; set; }
        /// <summary>
        /// Gets or sets the name of the course.
        /// </summary>
        /// <value>The name of the course.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; set; }
        /// <summary>
        /// Gets or sets the date the course was sent.
        /// </summary>
        /// <value>The date the course was sent.</value>
        public DateTime PublishedDate { get; set; }
        /// <summary>
        /// Gets or sets the type of the license.
        /// </summary>
        /// <value>The type of the license.</value>
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CourseLicenseType LicenseType { get; set; }
        /// <summary>
        /// Gets or sets the license status.
        /// </summary>
        /// <value>The license status.</value>
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CourseLicenseStatus LicenseStatus { get; set; }
        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        /// <value>The expiration date.</value>
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Gets or sets the name of the machine.
        /// </summary>
        /// <value>The name of the machine.</value>
        public string MachineName { get; set; }
        /// <summary>
        /// Gets or sets a flag indicating if currently on machine.
        /// </summary>
        /// <value>The is current machine flag.</value>
        public bool IsCurrentMachine { get; set; }
    }
}
