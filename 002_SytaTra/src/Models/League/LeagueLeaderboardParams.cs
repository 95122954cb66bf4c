using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has the leaderboard params.
    /// </summary>
    public class LeagueLeaderboardParams
    {
        /// <summary>
        /// Gets or sets the season unique identifier.
        /// </summary>
        /// <value>The season unique identifier.</value>
        public Guid SeasonGuid { get; set; }
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public long UserId { get; set; } = 0;
        /// <summary>
        /// Gets or sets the size of the result.
        /// </summary>
        /// <value>The size of the result.</value>
        public int ResultSize = 0;
        /// <summary>
        /// Gets or sets a value indicating whether [user avatar].
        /// </summary>
        /// <value><c>true</c> if [user avatar]; otherwise, <c>false</c>.</value>
        public bool UserAvatar { get; set; } = false;
        /// <summary>
        /// Gets or sets the type of the result.
        /// </summary>
        /// <value>The type of the result.</value>
        public ResultType ResultType { get; set; } = ResultType.Top;
    }
}
