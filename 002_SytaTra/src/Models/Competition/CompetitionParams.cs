using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the competition params to pass to the competition create endpoint.
  /// </summary>
  public class CompetitionParams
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
    /// <summary>
    /// Gets or sets a flag indicating if the competition image should be loaded.
    /// </summary>
    /// <value><c>true</c> if [load competition image]; otherwise, <c>false</c>.</value>
    public bool LoadCompetitionImage { get; set; } = false;
    /// <summary>
    /// Gets or sets a value indicating whether [use cached leaderboard].
    /// </summary>
    /// <value><c>true</c> if [use cached leaderboard]; otherwise, <c>false</c>.</value>
    public bool UseCachedLeaderboard { get; set; } = false;
  }
}
