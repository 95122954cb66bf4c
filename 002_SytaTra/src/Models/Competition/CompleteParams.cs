using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the params for completing a session in a leaderboard.
  /// </summary>
  public class CompleteParams
  {
    /// <summary>
    /// Gets or sets the play session unique identifier.
    /// </summary>
    /// <value>The play session unique identifier.</value>
    public Guid SessionGuid { get; set; }
    /// <summary>
    /// Gets or sets the competition unique identifier.
    /// </summary>
    /// <value>The competition unique identifier.</value>
    public Guid CompetitionGuid { get; set; }
    /// <summary>
    /// Gets or sets the authorization token.
    /// </summary>
    /// <value>The authorization token.</value>
    public Guid AuthorizationToken { get; set; }
  }
}
