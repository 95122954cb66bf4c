/*
 * Identifies a session by Guid, with the authorization token also held as a Guid.
 */
using System;

namespace SytaTra.Models.Sessions
{
    public class DeleteSessionParams
    {
        public Guid SessionGuid { get; set; }
        public Guid AuthorizationToken { get; set; }
    }
}
