using System.Collections.Generic;

namespace PRIBEVIO
{
    public interface ISubscriptionDetailsProvider
    {
        SubscriptionInfo.SubscriptionDetails Subscription { get; }

        List<SubscriptionInfo.SubscriptionDetails> SubscriptionTrials { get; }
    }
}
