namespace SytaTra.Models.Course
{
  /// <summary>
  /// Has the structure for the redeem course call.
  /// </summary>
  public class RedeemCourseParam
  {
    /// <summary>
    /// Gets or sets the fs tracking.
    /// </summary>
    /// <value>The fs tracking.</value>
    public string FSTracking { get; set; }
    /// <summary>
    /// Gets or sets the activation code.
    /// </summary>
    /// <value>The activation code.</value>
    public string ActivationCode { get; set; }
  }

}
