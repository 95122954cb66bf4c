using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the params for Start Session Compete endpoints.
  /// </summary>
  public class StartCompeteSessionParams
  {
    /// <summary>
    /// Gets or sets the name of the tee.
    /// </summary>
    /// <value>The name of the tee.</value>
    public string TeeName { get; set; }
    /// <summary>
    /// Gets or sets the type of the game.
    /// </summary>
    /// <value>The type of the game.</value>
    public string GameType { get; set; }
    /// <summary>
    /// Gets or sets the hole number.
    /// </summary>
    /// <value>The hole number.</value>
    public int? HoleNumber { get; set; }
    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    /// <value>The location.</value>
    public string Location { get; set; }
    /// <summary>
    /// Gets or sets the name of the course.
    /// </summary>
    /// <value>The name of the course.</value>
    public string CourseName { get; set; }
    /// <summary>
    /// Gets or sets the event name.
    /// </summary>
    /// <value>The name of the event.</value>
    public string EventName { get; set; } = "SessionCreation";
    /// <summary>
    /// Gets or sets the shot attempts.
    /// </summary>
    /// <value>The shot attempts.</value>
    public int? ShotAttempts { get; set; }
    /// <summary>
    /// Gets or sets the tracking ID.
    /// </summary>
    /// <value>The tracking ID.</value>
    public string TrackingID { get; set; }
    /// <summary>
    /// Gets or sets the application unique identifier.
    /// </summary>
    /// <value>The application unique identifier.</value>
    public Guid ApplicationGuid { get; set; }
    /// <summary>
    /// Gets or sets the distance to pin m.
    /// </summary>
    /// <value>The distance to pin m.</value>
    public float? DistanceToPin_M { get; set; }
    /// <summary>
    /// Gets or sets the authorization token.
    /// </summary>
    /// <value>The authorization token.</value>
    public Guid AuthorizationToken { get; set; }
  }
}
