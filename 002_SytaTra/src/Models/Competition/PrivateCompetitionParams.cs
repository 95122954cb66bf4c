using System;

namespace SytaTra.Models.Competition
{
  /// <summary>
  /// Has the competition params to pass to the private contest call.
  /// </summary>
  public class PrivateCompetitionParams
  {
    /// <summary>
    /// Gets or sets the authorization token.
    /// </summary>
    /// <value>The authorization token.</value>
    public Guid AuthorizationToken { get; set; }
    /// <summary>
    /// Gets or sets the competition code.
    /// </summary>
    /// <value>The competition code.</value>
    public string CompetitionCode { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating if competition image should be loaded.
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
