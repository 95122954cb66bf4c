using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has competition session params.
  /// </summary>
  public class EnrollParams
  {
    /// <summary>
    /// Gets or sets the GUID of the session.
    /// </summary>
    /// <value>The GUID of the session.</value>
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
