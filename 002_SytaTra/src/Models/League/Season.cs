using System;
using System.Collections.Generic;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has the season structure.
    /// </summary>
    public class Season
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
        /// Gets or sets the type of the scoring.
        /// </summary>
        /// <value>The type of the scoring.</value>
        public string ScoringType { get; set; }
        /// <summary>
        /// Gets or sets the tie breaker method.
        /// </summary>
        /// <value>The tie breaker method.</value>
        public string TieBreakerMethod { get; set; }
        /// <summary>
        /// Gets or sets the competitions.
        /// </summary>
        /// <value>The competitions.</value>
        public List<String> Competitions { get; set; }
    }
}
