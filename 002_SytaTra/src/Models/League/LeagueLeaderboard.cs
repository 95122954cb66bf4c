using System.Collections.Generic;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has the leaderboard.
    /// </summary>
    public class LeagueLeaderboard
    {
        /// <summary>
        /// Gets or sets the score units.
        /// </summary>
        /// <value>The score units.</value>
        public string ScoreUnits { get; set; }
        /// <summary>
        /// Gets or sets the total par.
        /// </summary>
        /// <value>The total par.</value>
        public int TotalPar { get; set; }
        /// <summary>
        /// Gets or sets the tie breaker method.
        /// </summary>
        /// <value>The tie breaker method.</value>
        public object TieBreakerMethod { get; set; }
        /// <summary>
        /// Gets or sets the winner.
        /// </summary>
        /// <value>The winner.</value>
        public string Winner { get; set; }
        /// <summary>
        /// Gets or sets the entries.
        /// </summary>
        /// <value>The entries.</value>
        public List<Entry> Entries { get; set; }
    }
}
