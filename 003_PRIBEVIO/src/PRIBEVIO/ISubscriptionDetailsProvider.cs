// Gap filled from its implementer (SubscriptionInfo) and callers (005's subscription managers).
using System.Collections.Generic;

namespace PRIBEVIO
{
    public interface ISubscriptionDetailsProvider
    {
        SubscriptionInfo.SubscriptionDetails Subscription { get; }

        List<SubscriptionInfo.SubscriptionDetails> SubscriptionTrials { get; }
    }
}
