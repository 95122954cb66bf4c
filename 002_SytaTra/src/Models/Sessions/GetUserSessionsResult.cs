/*
 * Holds a settable Count beside a Sessions list; Count is not computed from the list.
 */
using System.Collections.Generic;

namespace SytaTra.Models.Sessions
{
    public class GetUserSessionsResult
    {
        public int Count { get; set; }
        public List<NetworkingSessionModel> Sessions { get; set; }
    }
}
