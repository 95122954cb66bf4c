using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Has the params for Start Session endpoints.
    /// </summary>
    public class StartSessionParams
    {
        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>The authorization token.</value>
        public Guid AuthorizationToken { get; set; }
        /// <summary>
        /// Gets or sets the application unique identifier.
        /// </summary>
        /// <value>The application unique identifier.</value>
        public Guid ApplicationGuid { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment { get; set; }
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public string Location { get; set; }
        /// <summary>
        /// Gets or sets the event name.
        /// </summary>
        /// <value>The name of the event.</value>
        public string EventName { get; set; } = "SessionCreation";
        /// <summary>
        /// Gets or sets the date of the session.
        /// </summary>
        /// <value>The session date.</value>
        public DateTime? SessionDate { get; set; }
        /// <summary>
        /// Gets or sets the name of the sub event.
        /// </summary>
        /// <value>The name of the sub event.</value>
        public string SubEventName { get; set; }
    }
}
