/*
 * Extends the shared slot view with a subscription badge: OnValidate checks the extra serialized
 * references before the base checks, and ShowSubscription sets the badge sprite and label before
 * letting the base view run.
 */
using Zenlanix.Extensions;
using PRIBEVIO;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DeviceConnections
{
    public class PLMSlotComponent : SlotComponent
    {
        [SerializeField] private Image _subscriptionImage;
        [SerializeField] private Sprite _basicSubscriptionImage;
        [SerializeField] private Sprite _silverSubscriptionImage;
        [SerializeField] private Sprite _goldSubscriptionImage;
        [SerializeField] private Sprite _noSubscriptionImage;
        [SerializeField] private TMPro.TMP_Text _subscriptionTMP;
        private const string MembershipText = "Membership";
        private const string NoSubscriptionText = "No Subscription";

        /// <summary>
        /// Runs in the editor when serialized values change, passing the subscription image, all
        /// four sprites and the label to the shared null-check helper.
        /// </summary>
        protected override void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(
                _subscriptionImage,
                _basicSubscriptionImage,
                _silverSubscriptionImage,
                _goldSubscriptionImage,
                _noSubscriptionImage,
                _subscriptionTMP);
            base.OnValidate();
        }
        public override void ShowSubscription(SubscriptionInfo.SubscriptionLevel subscriptionInfo)
        {

            // The label is the level name followed by "Membership", so Gold gives "Gold
            // Membership"; the None and Unknown cases overwrite it below.
            _subscriptionTMP.text = $"{subscriptionInfo} {MembershipText}";
            switch (subscriptionInfo)
            {
                case SubscriptionInfo.SubscriptionLevel.Basic:
                    _subscriptionImage.sprite = _basicSubscriptionImage;
                    break;
                case SubscriptionInfo.SubscriptionLevel.Silver:
                    _subscriptionImage.sprite = _silverSubscriptionImage;
                    break;
                case SubscriptionInfo.SubscriptionLevel.Gold:
                    _subscriptionImage.sprite = _goldSubscriptionImage;
                    break;
                case SubscriptionInfo.SubscriptionLevel.None:
                case SubscriptionInfo.SubscriptionLevel.Unknown:
                    _subscriptionTMP.text = NoSubscriptionText;
                    _subscriptionImage.sprite = _noSubscriptionImage;
                    break;
                // An unlisted level throws after the label has already been changed and before the
                // base view runs.
                default:
                    throw new Exception($"Unhandled subscription info: {subscriptionInfo}");
            }

            base.ShowSubscription(subscriptionInfo);
        }
    }
}
