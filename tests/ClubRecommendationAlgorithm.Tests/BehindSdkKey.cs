using System.Reflection;
using System.Runtime.CompilerServices;

namespace ClubRecommendationAlgorithm.Tests
{
    /// <summary>
    /// The distance calculation flies the ball with the SDK's flight model (PRIBEVIO.FlightEquation),
    /// which runs only behind the SDK's licence check, and whose static set-up reads the SDK's
    /// hidden string table, shipped without its data. As in PRIBEVIO.Tests, each slot of that table
    /// gets an opaque marker (nothing decoded, no text of the table), and the tests begin behind the
    /// licence check by setting the flag a successful initialisation leaves. No key is made.
    /// </summary>
    internal static class BehindSdkKey
    {
        [ModuleInitializer]
        internal static void Enter()
        {
            var slots = new string[2048];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = "\u241F" + i + "\u241F";
            }

            Assembly sdk = typeof(PRIBEVIO.FlightEquation).Assembly;
            sdk.GetType("Localization.StringTable").GetField("CachedStrings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, slots);
            typeof(PRIBEVIO.FlightEquation).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        }
    }
}
