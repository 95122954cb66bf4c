using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PRIBEVIO
{
    /// <summary>
    /// Built from the subscription JSON. It holds the base subscription, its trials, the registered
    /// users, and whichever of subscription and trials ranks highest.
    /// </summary>
    public class SubscriptionInfo : ISubscriptionDetailsProvider
    {
        /// <summary>
        /// Describes a person that is registered and connected to a device.
        /// </summary>
        public class Registration
        {
            #region Private Members
            /// <summary>
            /// The registered UserID (as known to FORCE).
            /// </summary>
            private readonly string userID;

            private readonly string username;

            private readonly bool primarySubscriber;
            #endregion Private Members
            #region Constructors
            public Registration(string userID, string username, bool isPrimarySubscriber)
            {
                this.userID = userID;
                this.username = username;
                this.primarySubscriber = isPrimarySubscriber;
            }

            /// <summary>
            /// A missing key throws KeyNotFoundException. bool.Parse accepts only "true" or "false"
            /// in any letter case and throws FormatException on anything else.
            /// </summary>
            public Registration(System.Collections.Generic.Dictionary<string, string> jsonDict)
            {
                userID = jsonDict[Strings.jsonKey_UserID];
                username = jsonDict[Strings.jsonKey_Username];
                primarySubscriber = bool.Parse(jsonDict[Strings.jsonKey_IsPrimarySubscriber]);
            }
            #endregion Constructors
            #region Public Instance Properties
            /// <summary>
            /// The UserID from FORCE for this user.
            /// </summary>
            public string UserID
            {
                get
                {
                    return userID;
                }
            }

            /// <summary>
            /// The username from FORCE for this user.
            /// </summary>
            public string Username
            {
                get
                {
                    return username;
                }
            }

            /// <summary>
            /// Whether or not this Registration is primary subscriber
            /// </summary>
            public bool IsPrimarySubscriber
            {
                get
                {
                    return primarySubscriber;
                }
            }
            #endregion Public Instance Properties
            #region Public Instance Methods
            #region ToString() override
            /// <summary>
            /// Return a pretty-printed string of this object.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return string.Format(Strings.registrationToString, this.UserID, this.Username, this.IsPrimarySubscriber);
            }
            #endregion ToString() override
            #endregion Public Instance Methods
        }
        /// <summary>
        /// Numeric values matter here, because HighestSubscription compares levels with &gt;.
        /// Starter through Enhanced run 5 to 16, so each ranks above Unlocked (4). Unknown (-2) and
        /// INVALID (-1) rank below None.
        /// </summary>
        public enum SubscriptionLevel
        {
            None = 0,
            Basic = 1,
            Silver = 2,
            Gold = 3,
            Unlocked = 4,
            // Named by 005's subscription managers and feature locks (another version's tiers),
            // ranked where 005 compares levels:
            // - Unknown lowest: PLMFeatureLock "no level is lower than Unknown", and
            //   FeatureLockingController.GetFeatureUnlock's Unknown "leaves it unlocked" under
            //   PLMSubscriptionManager.FeatureLocked (level below the unlock locks).
            // - Enhanced highest: PLMSubscriptionManager.SetUnlocked and IsUnlimited make it the
            //   unlimited tier, and ShouldLock locks any level below the one asked (Prem, PRO in
            //   the shot parameter templates).
            // No line of 005 compares the others; they keep their order.
            Unknown = -2,
            INVALID = -1,
            /// <summary>
            /// Values after Starter follow implicitly (Plus 6 up to Enhanced 16). Inserting a name
            /// here shifts every later value and changes the ranking.
            /// </summary>
            Starter = 5,
            Plus,
            Assistant,
            STANDARD,
            Prem,
            PRO,
            SwingCapture,
            Coach,
            ZaldabexCoach,
            LicenseHolder,
            Platinum,
            Enhanced
        };

        /// <summary>
        /// Describes a subscription a device may have.
        /// </summary>
        public class SubscriptionDetails
        {
            #region Private Members
            private SubscriptionLevel subscriptionLevel;
            private DateTime expiration;
            #endregion Private Members

            #region Constructors
            public SubscriptionDetails(SubscriptionLevel subscriptionLevel, DateTime expiration)
            {
                this.SubscriptionLevel = subscriptionLevel;
                this.Expiration = expiration;

            }
            /// <summary>
            /// A trial takes its level from the tracking-mode key instead of the subscription-level
            /// key. Both read the same expiration key.
            /// </summary>
            public SubscriptionDetails(Dictionary<string, string> jsonDict, bool isTrial)
            {
                if (!isTrial)
                {
                    // Enum.Parse is case-sensitive and throws ArgumentException on an unknown
                    // name. A numeric string parses even when no member has that value.
                    SubscriptionLevel = (SubscriptionLevel)Enum.Parse(typeof(SubscriptionLevel), jsonDict[Strings.jsonKey_SubscriptionLevel]);
                }
                else
                {
                    SubscriptionLevel = (SubscriptionLevel)Enum.Parse(typeof(SubscriptionLevel), jsonDict[Strings.jsonKey_TrackingModeDenorm]);
                }
                Expiration = ParseExpiration(jsonDict[Strings.jsonKey_Expires]);
            }
            #endregion Constructors

            #region Public Instance Properties
            public SubscriptionLevel SubscriptionLevel
            {
                get
                {
                    return subscriptionLevel;
                }
                internal set
                {
                    subscriptionLevel = value;
                }
            }

            public DateTime Expiration
            {
                get
                {
                    return this.expiration;
                }
                internal set
                {
                    this.expiration = value;
                }
            }
            #endregion Public Instance Properties

            #region Public Instance Methods

            #region ToString
            /// <summary>
            /// Return a pretty printed string of this object
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return string.Format(Strings.subscriptionDetailsToString, this.SubscriptionLevel, this.Expiration);
            }
            #endregion ToString
            #endregion Public Instance Methods
            #region Helper methods
            /// <summary>
            /// Null maps to the never value. That value must itself match one of the two formats,
            /// or this throws.
            /// </summary>
            internal static DateTime ParseExpiration(string d)
            {
                if (d == null)
                {
                    d = Strings.jsonValue_Never;
                }
                DateTime expires;
                // The format without a timezone is tried first. A string matching neither throws
                // FormatException naming the input.
                if (DateTime.TryParseExact(d, Strings.dateTimeFormat_NoTimezone, CultureInfo.InvariantCulture, DateTimeStyles.None, out expires))
                {
                    return expires;
                }
                if (DateTime.TryParseExact(d, Strings.dateTimeFormat_WithTimezone, CultureInfo.InvariantCulture, DateTimeStyles.None, out expires))
                {
                    return expires;
                }
                throw new FormatException(Strings.UnableToParseDateExe + d + Strings._);
            }
            #endregion Helper methods

        }

        #region Private Members
        private SubscriptionDetails highestSubscription;

        /// <summary>
        /// The subscription that is currently active for the device
        /// </summary>
        private SubscriptionDetails subscription;

        /// <summary>
        /// The list of Trials a user has activated on their device.
        /// </summary>
        private List<SubscriptionDetails> subscriptionTrials;

        private List<Registration> registrations;
        #endregion Private Members

        #region Constructors
        /// <summary>
        /// Create a SubscriptionInfo object given a JObject of the JSON data returned by FORCE. 
        /// </summary>
        /// <param name="subscriptionInfoJObject"></param>
        public SubscriptionInfo(JObject subscriptionInfoJObject)
        {
            // Both lists are created before anything else, so they are non-null even when the JSON
            // is null.
            this.SubscriptionTrials = new List<SubscriptionDetails>();
            this.Registrations = new List<Registration>();

            if (subscriptionInfoJObject == null)
            {
                // If no JSON data was received, it is because the cloud did not complete successfuly for that device.
                // In this case, assume that the device is fully unlocked.
                DateTime expire = SubscriptionDetails.ParseExpiration(null);
                // HighestSubscription is this same object, and the trial and registration lists
                // stay empty.
                this.Subscription = new SubscriptionDetails(SubscriptionLevel.Unlocked, expire);
                this.HighestSubscription = this.Subscription;
            }
            else
            {
                // All three keys must be present. A missing key yields null, and ToObject on it
                // throws NullReferenceException.
                Dictionary<string, string> subscriptionJson = subscriptionInfoJObject[Strings.jsonKey_Subscription].ToObject<Dictionary<string, string>>();
                List<Dictionary<string, string>> subscriptionTrialsJson = subscriptionInfoJObject[Strings.jsonKey_SubscriptionTrial].ToObject<List<Dictionary<string, string>>>();
                List<Dictionary<string, string>> registrationsJson = subscriptionInfoJObject[Strings.jsonKey_UserRegistration].ToObject<List<Dictionary<string, string>>>();

                this.Subscription = new SubscriptionDetails(subscriptionJson, false);
                // The base subscription starts as the highest. A trial replaces it only when
                // strictly higher, so on a tie the base or the earlier trial is kept.
                this.highestSubscription = this.Subscription;
                // populate subscription trials
                foreach (Dictionary<string, string> subscriptionTrialJson in subscriptionTrialsJson)
                {
                    SubscriptionDetails sub = new SubscriptionDetails(subscriptionTrialJson, true);
                    this.SubscriptionTrials.Add(sub);
                    // Example: base Basic (1) with trials Gold (3) and Silver (2) gives Gold as
                    // the highest.
                    if (sub.SubscriptionLevel > this.HighestSubscription.SubscriptionLevel)
                    {
                        this.HighestSubscription = sub;
                    }
                }

                // populate user registrations
                foreach (Dictionary<string, string> userRegistrationJson in registrationsJson)
                {
                    // Registrations keep their JSON order.
                    this.Registrations.Add(new Registration(userRegistrationJson));
                }
            }
        }
        #endregion Constructors

        #region Public Instance Properties
        /// <summary>
        /// Get the highest value subscription that is available whether trial or not, not including a blackout.
        /// </summary>
        public SubscriptionDetails HighestSubscription
        {
            get
            {
                return this.highestSubscription;
            }

            private set
            {
                this.highestSubscription = value;
            }
        }

        /// <summary>
        /// Get the current subscription details (including level and expiration).
        /// </summary>
        public SubscriptionDetails Subscription
        {
            get
            {
                return this.subscription;
            }

            private set
            {
                this.subscription = value;
            }
        }

        public List<SubscriptionDetails> SubscriptionTrials
        {
            get
            {
                return this.subscriptionTrials;
            }

            private set
            {
                this.subscriptionTrials = value;
            }
        }

        public List<Registration> Registrations
        {
            get
            {
                return this.registrations;
            }

            private set
            {
                this.registrations = value;
            }
        }


        #endregion Public Instance Properties

        #region Public Instance Methods
        #region ToString
        /// <summary>
        /// Json.NET serializes the public properties: Subscription, HighestSubscription,
        /// SubscriptionTrials and Registrations.
        /// </summary>
        public string ToJSON()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public override string ToString()
        {
            // Trials are appended after the subscription, then registrations. HighestSubscription
            // is not printed.
            string s = string.Format(Strings.subscriptionInfoToString, this.Subscription);
            foreach (var trial in this.SubscriptionTrials)
            {
                s += string.Format(Strings.subscriptionTrialsEntryToString_, trial);
            }
            foreach (var registration in this.Registrations)
            {
                s += string.Format(Strings.userRegistrationEntryToString, registration);
            }
            return s;
        }
        #endregion ToString
        #endregion Public Instance Methods
    }
}
