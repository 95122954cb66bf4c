using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the params for ending a session in a leaderboard compete call
  /// </summary>
  public class EndCompeteSessionParams
  {
    /// <summary>
    /// Gets or sets the session unique identifier.
    /// </summary>
    /// <value>The session unique identifier.</value>
    public Guid SessionID { get; set; }
    /// <summary>
    /// Gets or sets the authorization token.
    /// </summary>
    /// <value>The authorization token.</value>
    public Guid AuthorizationToken { get; set; }
  }
}
