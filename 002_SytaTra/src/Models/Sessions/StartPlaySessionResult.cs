using System;
using System.Linq;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Has the result from a Start Play Session call.
    /// </summary>
    public class StartPlaySessionResult
    {
        /// <summary>
        /// Gets or sets the session unique identifier.
        /// </summary>
        /// <value>The session unique identifier.</value>
        public Guid SessionGuid { get; set; }
    }
}
