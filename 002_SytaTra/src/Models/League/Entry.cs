using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has the entry structure.
    /// </summary>
    public class Entry
    {
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public int UserID { get; set; }
        /// <summary>
        /// Gets or sets the rank.
        /// </summary>
        /// <value>The rank.</value>
        public string Rank { get; set; }
        /// <summary>
        /// Gets or sets the score.
        /// </summary>
        /// <value>The score.</value>
        public double Score { get; set; }
        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }
        /// <summary>
        /// Gets or sets a flag indicating if current user.
        /// </summary>
        /// <value>The is current user flag.</value>
        public bool IsCurrentUser { get; set; }
        /// <summary>
        /// Gets or sets the completed.
        /// </summary>
        /// <value>The completed.</value>
        public DateTime Completed { get; set; }
        /// <summary>
        /// Gets or sets the user avatar URL.
        /// </summary>
        /// <value>The user avatar URL.</value>
        public string UserAvatarUrl { get; set; } = null;
    }
}
