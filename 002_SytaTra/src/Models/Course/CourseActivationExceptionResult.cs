namespace SytaTra.Models.Course
{
  /// <summary>
  /// Has the excpetion when a course activation fails.
  /// </summary>
  public class CourseActivationExceptionResult
  {
    /// <summary>
    /// Gets or sets the message.
    /// </summary>
    /// <value>The message.</value>
    public string Message { get; set; }
  }

}
