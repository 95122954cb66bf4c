using System;

namespace SytaTra.Models.Course
{
  /// <summary>
  /// Has the result of a redeem course call.
  /// </summary>
  public class CourseResult
  {
    /// <summary>
    /// Gets or sets the course unique identifier.
    /// </summary>
    /// <value>The course unique identifier.</value>
    public Guid CourseGuid { get; set; }
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the type of the license.
    /// </summary>
    /// <value>The type of the license.</value>
    public string LicenseType { get; set; }
    /// <summary>
    /// Gets or sets the license status.
    /// </summary>
    /// <value>The license status.</value>
    public string LicenseStatus { get; set; }
    /// <summary>
    /// Gets or sets the published date.
    /// </summary>
    /// <value>The published date.</value>
    public DateTime PublishedDate { get; set; }
    /// <summary>
    /// Gets or sets the expiration date.
    /// </summary>
    /// <value>The expiration date.</value>
    public DateTime? ExpirationDate { get; set; }
  }
}
