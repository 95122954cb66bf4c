using System;
using System.Linq;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Has the results from the Start Session calls.
    /// </summary>
    public class StartSessionResult
    {
        /// <summary>
        /// Gets or sets the session unique identifier.
        /// </summary>
        /// <value>The session unique identifier.</value>
        public Guid SessionGuid { get; set; }
    }
}
