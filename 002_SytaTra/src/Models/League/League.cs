using System;
using System.Collections.Generic;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has the league result.
    /// </summary>
    public class League
    {
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        public Guid Guid { get; set; }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the join code.
        /// </summary>
        /// <value>The join code.</value>
        public string JoinCode { get; set; }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public LeagueType Type { get; set; }
        /// <summary>
        /// Gets or sets the application code.
        /// </summary>
        /// <value>The application code.</value>
        public string ApplicationCode { get; set; }
        /// <summary>
        /// Gets or sets the participants.
        /// </summary>
        /// <value>The participants.</value>
        public int Participants { get; set; }
        /// <summary>
        /// Gets or sets the maximum participants.
        /// </summary>
        /// <value>The maximum participants.</value>
        public int? MaxParticipants { get; set; }
        /// <summary>
        /// Gets or sets the created by.
        /// </summary>
        /// <value>The created by.</value>
        public string CreatedBy { get; set; }
        /// <summary>
        /// Gets or sets the created date.
        /// </summary>
        /// <value>The created date.</value>
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Gets or sets the seasons.
        /// </summary>
        /// <value>The seasons.</value>
        public List<Season> Seasons { get; set; }
        /// <summary>
        /// Gets or sets the images.
        /// </summary>
        /// <value>The images.</value>
        public List<Image> Images { get; set; }
    }
}
