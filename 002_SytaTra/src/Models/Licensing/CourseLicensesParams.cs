using System;

namespace SytaTra.Models.Licensing
{
    /// <summary>
    /// Has the Course Licenses Params to pass to the endpoint.
    /// </summary>
    public class CourseLicensesParams
    {
        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>The authorization token.</value>
        public Guid AuthorizationToken { get; set; }
        /// <summary>
        /// Gets or sets the tracking identifier.
        /// </summary>
        /// <value>The tracking identifier.</value>
        public string TrackingId { get; set; }
        /// <summary>
        /// Gets or sets the GUID of the course license.
        /// </summary>
        /// <value>The GUID of the course license.</value>
        public Guid? CourseLicenseGuid { get; set; }
        /// <summary>
        /// Gets or sets the GUID of the course.
        /// </summary>
        /// <value>The GUID of the course.</value>
        public Guid? CourseGuid { get; set; }
        /// <summary>
        /// Gets or sets the type of the license.
        /// </summary>
        /// <value>The type of the license.</value>
        public CourseLicenseType? LicenseType { get; set; }
        /// <summary>
        /// Gets or sets the license status.
        /// </summary>
        /// <value>The license status.</value>
        public CourseLicenseStatus? LicenseStatus { get; set; }
        /// <summary>
        /// Gets or sets a flag indicating if currently on machine.
        /// </summary>
        /// <value>The is current machine flag.</value>
        public bool? IsCurrentMachine { get; set; }
    }
}
