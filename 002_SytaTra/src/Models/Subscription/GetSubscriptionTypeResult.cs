/*
 * Deserialized reply of GetSubscriptionType: device details, a list of registrations, subscription
 * details, and trial details as a plain string.
 */
using System.Collections.Generic;

namespace SytaTra.Models.Subscription
{
    public class GetSubscriptionTypeResult
    {
        public NetworkDevice Device { get; set; }
        public List<NetworkRegistration> Registration { get; set; }
        public NetworkSubscriptionDetails SubscriptionDetails { get; set; }
        public string SubscriptionTrialDetails { get; set; }
    }
}
