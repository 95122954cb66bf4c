using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the competition delete params.
  /// </summary>
  public class CompetitionDeleteParams
  {
    /// <summary>
    /// Gets or sets the authorization token.
    /// </summary>
    /// <value>The authorization token.</value>
    public Guid AuthorizationToken { get; set; }
    /// <summary>
    /// Gets or sets the competition unique identifier.
    /// </summary>
    /// <value>The competition unique identifier.</value>
    public Guid CompetitionGuid { get; set; }
  }
}
