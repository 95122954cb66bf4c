/*
 * Holds token and application Guids, event and sub-event name strings, and a DateTime search date
 * used to ask for a session count.
 */
using System;

namespace SytaTra.Models.Sessions
{
    public class GetSessionCountParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid ApplicationGuid { get; set; }
        public string EventName { get; set; }
        public string SubEventName { get; set; }
        public DateTime SearchDate { get; set; }
    }
}
