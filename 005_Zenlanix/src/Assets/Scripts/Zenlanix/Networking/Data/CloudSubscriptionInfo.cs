/*
 * Builds a read-only view of a cloud subscription from one JSON document. The constructor parses
 * the document with Json.NET and reads four top-level keys, as a string dictionary or a list of
 * them. It hands each dictionary to the nested CloudDevice, SubscriptionDetails or
 * CloudRegistration constructor, which picks out and parses its own fields. In the shown
 * constructors a missing key or an unparseable value throws instead of leaving a default.
 */
using System;
using System.Collections.Generic;
using PRIBEVIO;
using static PRIBEVIO.ScreenAPI;
using static PRIBEVIO.SubscriptionInfo;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Zenlanix.Networking.Data
{
    public class CloudSubscriptionInfo : ISubscriptionDetailsProvider
    {
        public CloudSubscriptionInfo(string cloudSubscriptionInfoJson)
        {
            // The keys Device, SubscriptionDetails, SubscriptionTrialDetails and Registration must
            // all be present: a missing key gives null from the indexer, and the ToObject call on
            // that null throws.
            JObject subscriptionInfoJObject        = JObject.Parse(cloudSubscriptionInfoJson);
            var     deviceDict                     = subscriptionInfoJObject["Device"].ToObject<Dictionary<string, string>>();
            var     subscriptionDetailsDict        = subscriptionInfoJObject["SubscriptionDetails"].ToObject<Dictionary<string, string>>();
            var     subscriptionTrialDetailsObject = subscriptionInfoJObject["SubscriptionTrialDetails"].ToObject<List<Dictionary<string, string>>>();
            var     registrationObject             = subscriptionInfoJObject["Registration"].ToObject<List<Dictionary<string, string>>>();

            Device = new CloudDevice(deviceDict);
            // The second argument is false for the main subscription and true for each trial entry
            // below.
            Subscription = new SubscriptionDetails(subscriptionDetailsDict, false);

            // Trials and registrations keep the order of the JSON arrays, and an empty array gives
            // an empty list rather than null.
            SubscriptionTrials = new List<SubscriptionDetails>();
            foreach (var subInfo in subscriptionTrialDetailsObject)
            {
                var subscriptionDetails = new SubscriptionDetails(subInfo, true);
                SubscriptionTrials.Add(subscriptionDetails);
            }

            Registration = new List<CloudRegistration>();
            foreach (Dictionary<string,string> regInfo in registrationObject)
            {
                var registration = new CloudRegistration(regInfo);
                Registration.Add(registration);
            }
        }


        public CloudDevice Device { get; }

        public SubscriptionDetails Subscription { get; }

        public List<SubscriptionDetails> SubscriptionTrials { get; }

        public List<CloudRegistration> Registration { get; }


        public class CloudDevice
        {
            public CloudDevice(Model deviceType, string modelNumber, string modelVariantString, string serialNumber)
            {
                DeviceType   = deviceType;
                ModelNumber  = modelNumber;
                ModelVariant = StringToModelVariantType(modelVariantString);
                SerialNumber = serialNumber;
            }

            public CloudDevice(Dictionary<string, string> cloudDeviceDict)
            {
                // Enum.Parse is case-sensitive and accepts a member name or a numeric string. An
                // unknown name throws ArgumentException, and a missing dictionary key throws
                // KeyNotFoundException.
                DeviceType   = (Model)Enum.Parse(typeof(Model), cloudDeviceDict["DeviceType"]);
                ModelNumber  = cloudDeviceDict["ModelNumber"];
                ModelVariant = StringToModelVariantType(cloudDeviceDict["ModelVariant"]);
                SerialNumber = cloudDeviceDict["SerialNumber"];
            }


            public Model DeviceType { get; }

            public string ModelNumber { get; }

            public ModelVariantType ModelVariant { get; }

            public string SerialNumber { get; }

            /// <summary>
            /// Lower-cases the text and checks substrings, testing gc3 first. "GC3" and "gc3-pro"
            /// give GC3; "PLM" or "Launch Pro" give LaunchPro. "Pro" alone or "Launch" alone
            /// throws, and a null string throws from ToLower.
            /// </summary>
            private static ModelVariantType StringToModelVariantType(string modelVariantString)
            {
                var variant = modelVariantString.ToLower();
                if (variant.Contains("gc3"))
                {
                    return ModelVariantType.GC3;
                }

                if ((variant.Contains("plm") || (variant.Contains("launch") && variant.Contains("pro"))))
                {
                    return ModelVariantType.LaunchPro;
                }

                throw new ArgumentOutOfRangeException("Unrecognized model variant: " + modelVariantString);
            }


            public enum ModelVariantType
            {
                GC3,
                LaunchPro,
            }
        }

        public class CloudRegistration
        {
            public CloudRegistration(string username, bool isPrimarySubscriber)
            {
                Username            = username;
                IsPrimarySubscriber = isPrimarySubscriber;
            }

            public CloudRegistration(Dictionary<string, string> cloudRegistrationDict)
            {
                Username            = cloudRegistrationDict["Username"];
                // bool.Parse accepts "true" or "false" in any letter case, with surrounding
                // whitespace. "1", "yes" or an empty string throw FormatException.
                IsPrimarySubscriber = bool.Parse(cloudRegistrationDict["IsPrimarySubscriber"]);
            }
            
            public string Username { get; }

            public bool IsPrimarySubscriber { get; }
        }
    }
}
