/*
 * A lockable element is initialized with a subscription level, then locked or unlocked, and has a
 * settable flag.
 */
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine;

namespace Zenlanix.PLM.Subscription
{
    public interface ILockable
    {
        bool IsLocked { get; set; }

        void Initialize(SubscriptionLevel subscription);

        void Lock();

        void Unlock();
    }
}
