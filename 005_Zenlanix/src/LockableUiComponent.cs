using Assets.Scripts.UiManagment.PageComponents;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using static PRIBEVIO.SubscriptionInfo;
using Zenlanix.PLM.Features;
using Zenlanix.PLM.Subscription;
using Zenlanix.Tools;
using Zenlanix.Workflows;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.UI.Fades;

/// <summary>
/// Components for controls that should be locked if the user does not have silver, gold, or platinum permission.
/// When the control is locked the control is disabled with partial opacity and no callbacks.
/// The control also has a lock symbol that appears when locked which when clicked will open the subscription options.
/// </summary>
[RequireComponent(typeof(Selectable))]
public class LockableUiComponent : MonoBehaviour, ILockable
{
    [SerializeField] private bool updateToggleState = true;
    public bool UnlockAfterFadeOn;
    [SerializeField] private FeatureType feature;
    [SerializeField] private Selectable selectable;
    [SerializeField] private Button lockButton;
    private bool _unlocked;
    private bool _unlockWithSilver;
    private bool _unlockWithGold;
    private bool _initialized = false;
    
    public bool IsLocked { get; set;}
    public bool IsRestricted { get; set; }
    
    private void Awake()
    {
        ExtensionMethods.HandleNullChecks( selectable, lockButton );
        // Subscribed in Awake and removed in OnDestroy, so disabled controls still follow tier
        // changes.
        ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += CheckSubscription;

        Initialize();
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
    /// Sets the interactable state of the control and shows the lock button when it is locked or restricted
    /// </summary>
    /// <param name="isLocked"></param>
    /// <param name="isRestricted"></param>
    private void SetButtons(bool isLocked, bool isRestricted)
    {
        if (!selectable || !lockButton || !gameObject)
        {
            Zenlanix.Tools.Logger.LogError("One of LockableUiComponent's Gameobjects are null!");
            return;
        }

        // Interactable only when neither locked nor restricted.
        selectable.interactable = !isLocked && !isRestricted;
        
        // Toggles are forced to a fixed state when locked so a locked option does not stay on;
        // player management toggles are forced on unless they carry a PlayerButtonComponent.
        if ((isLocked || isRestricted) && selectable.GetType() == typeof(Toggle) && updateToggleState)
        {
            if (feature == FeatureType.PlayerManagement)
            {
                selectable.GetComponent<Toggle>().isOn = selectable.GetComponent<PlayerButtonComponent>() == null;
            }
            else
            {
                selectable.GetComponent<Toggle>().isOn = false;
            }
        }

        if (lockButton)
        {
            var alpha = lockButton.targetGraphic.color.a;
            // Lock button color uses the IsRestricted property rather than the parameter, gray
            // when restricted and blue otherwise, keeping the current alpha.
            lockButton.targetGraphic.color = IsRestricted ? new Color(0.67058825f, 0.67058825f, 0.67058825f, alpha) : new Color(0f, 0.7019608f, 0.99607843f, alpha);
            lockButton.gameObject.SetActive(isLocked || isRestricted);
        }
    }
    
    /// <summary>
    /// Signal to manager that the user wants to open the subscription options menu
    /// </summary>
    private void OpenSubscriptionOptions()
    {
        // Sends the feature as a payload first and then a plain invoke, so listeners of either
        // form get the upgrade request.
        EventManager.Instance.InvokeObject<OnLinkSubscriptionUpgradeEvent>(feature);
        EventManager.Instance.Invoke<OnLinkSubscriptionUpgradeEvent>();        
    }
    
    /// <summary>
    /// Initialize the lock control.
    /// </summary>
    public void Initialize()
    {
        // Unlock levels are read from the feature controller once; later calls keep levels set by
        // SetLockType.
        if (!_initialized)
        {
            SetUnlockLevel(feature);
        }

        SetRestriction(feature);
        
        // Each call adds another listener, so repeated Initialize calls open the options once per
        // call.
        lockButton.onClick.AddListener(() =>
            {
                OpenSubscriptionOptions();
            }
        );
        
        _initialized = true;
    }

    /// <summary>
    /// The passed level is ignored; the current subscription level is always read from the manager.
    /// </summary>
    public void Initialize(SubscriptionLevel subscription)
    {
        CheckSubscription(ServiceLocator.Instance.SubscriptionManager.GetSubscriptionLevel());
    }

    /// <summary>
    /// Locks the unlockable control
    /// </summary>
    public void Lock()
    {
        IsLocked = true;
        SetButtons(IsLocked, IsRestricted);
    }

    /// <summary>
    /// Unlocks the unlockable control
    /// </summary>
    public void Unlock()
    {
        // When a sibling or parent subtree has an IFade, unlocking is deferred by setting
        // UnlockAfterFadeOn; UnlockAfterFade then completes it.
        if (transform.parent != null && transform.parent.GetComponentInChildren<IFade>() == null)
        {
            IsLocked = false;
            SetButtons(IsLocked, IsRestricted);
        }
        else
        {
            UnlockAfterFadeOn = true;
        }
    }
    
    /// <summary>
    /// Restricts the unlockable control
    /// </summary>
    public void Restrict()
    {
        IsRestricted = true;
        SetButtons(IsLocked, IsRestricted);
    }

    /// <summary>
    /// Unrestricts the unlockable control
    /// </summary>
    public void UnRestrict()
    {
        IsRestricted = false;
        SetButtons(IsLocked, IsRestricted);
    }

    public void UnlockAfterFade()
    {
        IsLocked = false;
        SetButtons(IsLocked, IsRestricted);
    }

    /// <summary>
    /// Sets the type of the control to place it on the right subscription.
    /// </summary>
    /// <param name="feat"></param>
    public void SetFeatureType(FeatureType feat)
    {
        feature = feat;
    }
    
    /// <summary>
    /// Checks the subscription level to determine if the contorl should be locked
    /// </summary>
    public void CheckSubscription(SubscriptionLevel subscription)
    {
        // Restriction is refreshed before each tier check so device restriction changes apply with
        // the new tier.
        SetRestriction(feature);
        
        // Each tier unlocks features needing that tier or lower; unknown levels fall to the None
        // rule and Platinum always unlocks.
        switch (subscription)
        {
            case SubscriptionLevel.None:
            default:
                if (!_unlocked)
                {
                    Lock();
                    return;
                }
                Unlock();
                break;
            case SubscriptionLevel.Silver:
                if (!_unlocked && !_unlockWithSilver)
                {
                    Lock();
                    return;
                }
                Unlock();
                break;
         
            case SubscriptionLevel.Gold:
                if (!_unlocked && !_unlockWithSilver && !_unlockWithGold)
                {
                    Lock();
                    return;
                }
                Unlock();
                break;
            
            case SubscriptionLevel.Platinum:
                Unlock();
                break;
        }
    }
    
    /// <summary>
    /// Temporary fix to handle swings as an edge case
    /// </summary>
    /// <param name="level"> The level to set the lock to</param>
    public void SetLockType(SubscriptionLevel level)
    {
        // Clears all unlock flags before applying the given level so earlier feature settings do
        // not linger.
        _unlockWithSilver = false;
        _unlockWithGold = false;
        _unlocked = false;
        SetUnlockLevel(level);                
        CheckSubscription(level);
    }

    /// <summary>
    /// Set the admins control locks on the right level of subscriptions.
    /// </summary>
    /// <param name="feature"> The FeatureType (enum) of this specific control for determining if it is inherently locked rather than requiring a paid subscription (silver/gold)</param>
    public void SetUnlockLevel(FeatureType feature)
    {
        var lockLevel = ServiceLocator.Instance.FeatureLockingController.GetFeatureUnlock(feature);
        // Flags are cumulative: a feature needing Silver gives _unlocked false, _unlockWithSilver
        // and _unlockWithGold true.
        _unlocked = lockLevel <= SubscriptionLevel.None;
        _unlockWithSilver = lockLevel <= SubscriptionLevel.Silver;
        _unlockWithGold = lockLevel <= SubscriptionLevel.Gold;
    }

    /// <summary>
    /// Only sets the flag; the buttons update on the next lock call.
    /// </summary>
    public void SetRestriction(FeatureType feature)
    {
        var isDeviceRestricted = ServiceLocator.Instance.SubscriptionManager.IsDeviceRestricted(feature);
        IsRestricted = isDeviceRestricted;
    }

    /// <summary>
    /// Sets the lock level (silver, gold, inherently locked) for this control
    /// </summary>
    /// <param name="level"> The subscription level required to unlock this control</param>
    public void SetUnlockLevel(SubscriptionLevel level)
    {
        _unlocked = level <= SubscriptionLevel.None;
        _unlockWithSilver = level <= SubscriptionLevel.Silver;
        _unlockWithGold = level <= SubscriptionLevel.Gold;
    }
}
