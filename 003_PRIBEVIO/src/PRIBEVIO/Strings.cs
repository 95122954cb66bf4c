// The JSON keys of the subscription data, its date formats and the display texts of these
// classes.
namespace PRIBEVIO
{
    internal static class Strings
    {
        internal const string jsonKey_Subscription = "subscription";
        internal const string jsonKey_SubscriptionTrial = "subscriptionTrials";
        internal const string jsonKey_UserRegistration = "userRegistrations";
        internal const string jsonKey_UserID = "userId";
        internal const string jsonKey_Username = "username";
        internal const string jsonKey_IsPrimarySubscriber = "isPrimarySubscriber";
        internal const string jsonKey_SubscriptionLevel = "subscriptionLevel";
        internal const string jsonKey_TrackingModeDenorm = "trackingMode";
        internal const string jsonKey_Expires = "expires";
        // A subscription without an end date never expires.
        internal const string jsonValue_Never = "9999-12-31T23:59:59";
        internal const string dateTimeFormat_NoTimezone = "yyyy-MM-ddTHH:mm:ss";
        internal const string dateTimeFormat_WithTimezone = "yyyy-MM-ddTHH:mm:sszzz";
        internal const string UnableToParseDateExe = "Unable to parse the date '";
        internal const string _ = "'";

        internal const string registrationToString = "Registration: user {0} ({1}), primary {2}";
        internal const string subscriptionDetailsToString = "{0} until {1}";
        internal const string subscriptionInfoToString = "Subscription: {0}";
        internal const string subscriptionTrialsEntryToString_ = "; trial: {0}";
        internal const string userRegistrationEntryToString = "; {0}";

        internal const string TrackingStatus_ = "Tracking mode: ";
        internal const string supportedModesAre = "; supported: [";
        internal const string enabledModesAre = "]; enabled: [";
        internal const string trialStatusesAre = "]; trials: ";
        internal const string ListBracketAndSpace = ", ";
        internal const string trialStatus_ = "Trial ";
        internal const string TimeSpanDays = " days";
    }
}
