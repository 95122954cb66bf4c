using static PRIBEVIO.SubscriptionInfo;

namespace Zenlanix.PLM.Features
{
    /// <summary>
    /// Values are implicit from None = 0. If they are stored or compared as ints, add new features
    /// at the end; an insertion renumbers every later member.
    /// </summary>
    public enum FeatureType
    {
        None,

        // General settings such as units (Imperial or Metric), type of club set.
        GeneralSettings,

        // Tags: custom tags such as warm up (add or remove), restricting to certain tags.
        Tags,

        // Ability to run on multiple monitors.
        MultiMonitor,
        
        // Personal Branding: Allows users to upload or change their logo.
        PersonalBranding,

        // Sign in/Out and multi user work flows/Expanded user profile.
        PlayerManagement,
        
        /// <summary>
        /// The view features take their values from their position, right after PlayerManagement.
        /// </summary>
        DrivingRange3D,
        RangeView,
        ClubView,
        TableView,
        TileView,
        
        FlightView,
        GroupData,
        Dispersion,
        StdDispersion,
        TargetPractice,

        // Ability to connect via a tcp connection and transport data live.
        Realtime,

        // Ability to connect an omni device and show overlays that are broadcasted off of the main monitor.
        SecondDisplayOverlays,

        // Loading a session from file or database.
        SessionLoading,

        // Room configuration.
        RoomConfigTool,
        
        // export a csv file of shot data
        ExportToCSV,
        
        // Full Club Tracking, turns Club location on, among other club things.
        FullClubTracking,

        // User has no subscription at all, can't check a subscription to see
        //  what this subscription level can do.
        UsingNoneSubscription,
        
        // Display Average Accuracy for Club Tracking option.
        DisplayAverageAccuracy,
        
        // Access to custom reporting features
        CustomReporting,
        // control what shot data parameters can be seen
        BasicShotParameter,
        /// <summary>
        /// The shot parameter tiers go Basic, Silver, Gold in rising value.
        /// </summary>
        SilverShotParameter,
        GoldShotParameter,
    }
}
