/*
 * Shows a badge with the user's subscription level and an upgrade button that opens the
 * subscription shop, and hides itself for Enhanced. It takes the current level in Awake, follows
 * OnSubscriptionChanged afterwards, and shows or hides with the shot tree's expansion event.
 * OnDestroy removes both handlers.
 */
using Zenlanix.EventSystem;
using Zenlanix.PLM;
using Zenlanix.Tools;
using PRIBEVIO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.PLM.Subscription
{
    public class SubscriptionBadgeComponent : MonoBehaviour
    {
        [Header("Buttons")]
        [SerializeField] private Button badgeButton;
        [SerializeField] private Button upgradeSubscriptionButton;

        [Header("Text")]
        [SerializeField] private TMP_Text badgeLabel;
        [SerializeField] private TMP_Text description;

        [Header("Images")]
        [SerializeField] private Image badgeImage;
        [SerializeField] private Sprite[] badgeSprites;

        private SubscriptionInfo.SubscriptionLevel currentSubscription;
        private const string ZenlanixUrl = "https://shop.vendor-store.example/";

        private void Awake()
        {
            // Missing button references fail at startup rather than on first use.
            if (badgeButton == null)
                throw new System.NullReferenceException("badgeButton was null on Awake!");

            if (upgradeSubscriptionButton == null)
                throw new System.NullReferenceException("upgradeSubscriptionButton was null on Awake!");

            upgradeSubscriptionButton.onClick.AddListener(OpenURL);
            
            var subscriptionManager = ServiceLocator.Instance.SubscriptionManager;
            subscriptionManager.OnSubscriptionChanged += SetSubscription;
            
            SetSubscription(subscriptionManager.GetSubscriptionLevel());
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent += Show;
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= SetSubscription;
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent -= Show;
        }

        private void SetSubscription(SubscriptionInfo.SubscriptionLevel subscription)
        {
            currentSubscription = subscription;
            
            // Enhanced users see no badge. The level is still recorded, so Show keeps the badge
            // hidden.
            if (subscription == SubscriptionInfo.SubscriptionLevel.Enhanced)
            {
                gameObject.SetActive(false);
                return;
            }

            // The enum value picks the sprite, clamped into the array: with three sprites, a value
            // of 5 uses the last sprite and a negative value uses the first.
            var clampedSubscriptionIndex = Mathf.Clamp((int)subscription, 0, badgeSprites.Length - 1);
            badgeImage.sprite = badgeSprites[clampedSubscriptionIndex];

            var subscriptionString = subscription.ToString();
            // The label shows the enum name, and the description repeats it in capitals.
            badgeLabel.text = subscriptionString;

            description.text = $"You are currently on the {subscriptionString.ToUpper()} subscription level and some features may be locked.\n\n To compare subscription plans visit:\n<size=15>vendor-store.example/subscriptions</size>";
        
            gameObject.SetActive(true);
        }

        private void OpenURL()
        {
            Logger.LogError("Opening Zenlanix subscription options");
            Application.OpenURL(ZenlanixUrl);
        }

        private void Show(bool expanded, bool inmotion)
        {
            // Only non-Enhanced levels follow the tree's expansion state; the in-motion flag is
            // ignored.
            if (currentSubscription != SubscriptionInfo.SubscriptionLevel.Enhanced)
            {
                gameObject.SetActive(expanded);
            }
        }
    }
}
