using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has leagues leave params.
    /// </summary>
    public class LeagueLeaveParams
    {
        /// <summary>
        /// Gets or sets the GUID of the league.
        /// </summary>
        /// <value>The GUID of the league.</value>
        public Guid LeagueGuid { get; set; }
        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>The authorization token.</value>
        public Guid AuthorizationToken { get; set; }
    }
}
