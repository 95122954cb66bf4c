/*
 * Exposes a settable list of feature lock data for the subscription.
 */
using System.Collections.Generic;

namespace Zenlanix.PLM.Features
{
    public interface IFeatureLock
    {
        List<FeatureLockData> SubscriptionFeatures { get; set; }
    }
}
