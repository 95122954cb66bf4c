/*
 * GetSubscriptionType sends the token as an authorization header and DeviceId in the query.
 */
using System;

namespace SytaTra.Models.Subscription
{
    public class GetSubscriptionTypeParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid DeviceId { get; set; }
    }
}
