using Zenlanix.EventSystem;
using static PRIBEVIO.SubscriptionInfo;
using Zenlanix.PLM.Features;
using Zenlanix.PLM.Subscription;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides a game object while the subscription tier does not cover its feature.
/// </summary>
public class LockableGameObject : MonoBehaviour, ILockable
{
    [SerializeField] private FeatureType feature;
    [SerializeField] private GameObject toLock;
    [SerializeField] private bool unlocked;
    [SerializeField] private bool unlockWithSilver = true;
    [SerializeField] private bool unlockWithGold;
    
    public bool IsLocked { get; set;}
    private void Awake()
    {
        if (toLock == null)
        {
            throw new System.NullReferenceException("toLock was null on Awake!");
        }

        // Serialized unlock flags are overwritten here from the feature controller, so inspector
        // values do not take effect.
        GetUnlockLevel(feature);
        ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += CheckSubscription;
    }
    
    private void OnEnable()
    {
        CheckSubscription(ServiceLocator.Instance.SubscriptionManager.GetSubscriptionLevel());
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= CheckSubscription;
    }
    
    /// <summary>
    /// Initialize the lockable control. The control is locked if the subscription is silver.
    /// </summary>
    public void Initialize(SubscriptionLevel subscription)
    {
        CheckSubscription(subscription);
    }

    /// <summary>
    /// Locks the unlockable control
    /// </summary>
    public void Lock()
    {
        IsLocked = true;
        SetButtons(IsLocked);
    }

    /// <summary>
    /// Unlocks the unlockable control
    /// </summary>
    public void Unlock()
    {
        IsLocked = false;
        SetButtons(IsLocked);
    }
    
    /// <summary>
    /// Sets the toLock gameObject active or inactive depending on isLocked
    /// </summary>
    /// <param name="isLocked"></param>
    private void SetButtons(bool isLocked)
    {
        toLock.SetActive(!isLocked);
    }

    /// <summary>
    /// Checks the subscription level to determine if the contorl should be locked
    /// </summary>
    private void CheckSubscription(SubscriptionLevel subscription)
    {
        switch (subscription)
        {
            case SubscriptionLevel.Silver:
                if (!unlocked && !unlockWithSilver)
                {
                    Lock();
                    return;
                }
                Unlock();
                break;
         
            case SubscriptionLevel.Gold:
                if (!unlocked && !unlockWithSilver && !unlockWithGold)
                {
                    Lock();
                    return;
                }
                Unlock();
                break;
            
            case SubscriptionLevel.Platinum:
                Unlock();
                break;
         
            // For None and unknown levels, an unlocked feature is not explicitly unlocked here, so
            // a previously locked object stays hidden.
            default:
            if (!unlocked)
            {
                Lock();
                return;
            }
            break;
        }
    }

    /// <summary>
    /// Sets the lock level (silver, gold, inherently locked) for this control
    /// </summary>
    /// <param name="feature"> The FeatureType (enum) of this specific control for determining if it is inherently locked rather than requiring a paid subscription (silver/gold)</param>
    void GetUnlockLevel(FeatureType feature)
    {
        var lockLevel = ServiceLocator.Instance.FeatureLockingController.GetFeatureUnlock(feature);
        // Same cumulative flags as LockableUiComponent: a Gold feature sets only unlockWithGold.
        unlocked = lockLevel <= SubscriptionLevel.None;
        unlockWithSilver = lockLevel <= SubscriptionLevel.Silver;
        unlockWithGold = lockLevel <= SubscriptionLevel.Gold;
    }
}
