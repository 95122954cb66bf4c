using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has leagues params needed in requests.
    /// </summary>
    public class LeagueParams
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public LeagueType Type { get; set; } = LeagueType.Public;
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the join code.
        /// </summary>
        /// <value>The join code.</value>
        public string JoinCode { get; set; } = string.Empty;
        /// <summary>
        /// The backing field starts as null, so the league GUID stays unset unless a caller assigns
        /// one. The other string parameters start as empty strings instead. The accessor only
        /// stores and returns the value, with no checks, so an empty GUID is kept exactly as it was
        /// given.
        /// </summary>
        private Guid? leagueGuid = null;
        /// <summary>
        /// Gets or sets the unique identifier of the league.
        /// </summary>
        /// <value>The unique identifier of the league.</value>
        public Guid? LeagueGuid { get => leagueGuid; set { leagueGuid = value; } }
        /// <summary>
        /// Gets or sets the application code.
        /// </summary>
        /// <value>The application code.</value>
        public string ApplicationCode { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the size of the result.
        /// </summary>
        /// <value>The size of the result.</value>
        public int ResultSize { get; set; }
        /// <summary>
        /// Gets or sets a flag indicating if league images are loaded.
        /// </summary>
        /// <value>The load league images.</value>
        public bool LoadLeagueImages { get; set; } = true;
    }
}
