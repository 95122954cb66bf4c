using System.Collections.Generic;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    ///     Class ListSessionsResponse.
    /// </summary>
    public class ListSessionsResponse
    {
        /// <summary>
        ///     Gets or sets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count { get; set; }

        /// <summary>
        ///     Gets or sets the sessions.
        /// </summary>
        /// <value>The sessions.</value>
        public IEnumerable<PerformanceSessionModel> Sessions { get; set; }
    }
}
