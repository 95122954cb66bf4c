/*
 * Deserialized reply of GetSubscriptionDataSecure: a session Guid plus a subscription string.
 */
using System;

namespace SytaTra.Models.Subscription
{
    public class GetSubscriptionDataResult
    {
        public Guid SessionID { get; set; }
        public string DeviceSubscription { get; set; }
    }

}
