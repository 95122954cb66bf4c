using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace PRIBEVIO.Tests
{
    /// <summary>
    /// The SDK keeps its licence state in statics, so the tests that touch it run one at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class SdkState
    {
        public const string Name = "SDK statics";

        /// <summary>
        /// The tests of the flight and screen jobs begin behind the licence check: this marks the
        /// check as passed, as a successful FlightEquation.InitializeDevice / ScreenAPI.Initialize
        /// would, without any key.
        /// </summary>
        public static void BehindLicenceCheck(bool passed)
        {
            FlightEquation.initialized = passed;
            typeof(ScreenAPI).GetField("_Initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, passed);
        }

        /// <summary>ScreenAPI reads and writes its room file in the working folder on this system.</summary>
        public static string UseScratchFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pribevio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            return dir;
        }
    }
}
