/*
 * Pairs the session Guid with the authorization token Guid and nothing else.
 */
using System;

namespace SytaTra.Models.Sessions
{
    public class EndSessionParams
    {
        public Guid SessionID { get; set; }
        public Guid AuthorizationToken { get; set; }
    }
}
