using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has league join params.
    /// </summary>
    public class LeagueJoinParams
    {
        /// <summary>
        /// Gets or sets the GUID of the league.
        /// </summary>
        /// <value>The GUID of the league.</value>
        public Guid LeagueGuid { get; set; }
        /// <summary>
        /// Gets or sets any password.
        /// </summary>
        /// <value>The password.</value>
        public string Password { get; set; }
        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>The authorization token.</value>
        public Guid AuthorizationToken { get; set; }
    }
}
