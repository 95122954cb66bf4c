/*
 * Device Guid and key string, posted as JSON by GetSubscriptionDataSecure.
 */
using System;

namespace SytaTra.Models.Subscription
{
    public class GetSubscriptionDataParams
    {
        public Guid DeviceID { get; set; }
        public string DeviceKey { get; set; }
    }

}
