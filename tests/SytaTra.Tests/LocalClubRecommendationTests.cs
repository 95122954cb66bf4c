using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services;
using SytaTra.Providers;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    /// <summary>
    /// The distances come from the SDK's flight model, behind its licence check (BehindSdkKey).
    /// </summary>
    public class LocalClubRecommendationTests
    {
        /// <summary>
        /// Miles per hour in one metre per second, 3600 / 1609.344; 150 mph is about 67.06 m/s and
        /// 100 mph about 44.70 m/s.
        /// </summary>
        private const double MphPerMps = 2.2369362920544025;
        /// <summary>
        /// The fitting workbook is read from the Data folder beside the test assembly.
        /// </summary>
        private static readonly string ClubDatabase = Path.Combine(AppContext.BaseDirectory, "Data", "PerformanceFittingDB.xlsx");

        // A straight 150 mph drive at 100 mph club speed, handicap 12, with the player's own club C10.
        private static GamerInput Shot(Action<GamerInput> change = null)
        {
            var input = new GamerInput
            {
                ClubReferenceId = "C10",
                BallSpeed_mps = 150 / MphPerMps,
                ClubSpeed_mps = 100 / MphPerMps,
                LaunchAngle_deg = 11,
                TotalSpin_rpm = 2900,
                Loft_deg = 10.5,
                Handicap = 12,
                AestheticPreference = AestheticPreference.VeryMuch,
                Handedness = Handedness.RightHanded,
            };
            // The change runs after the defaults, so a test overrides only the fields it touches.
            change?.Invoke(input);
            return input;
        }

        [Fact]
        public async Task RecommendsRankedClubsAndTheOptimalShotFromTheLocalDatabase()
        {
#pragma warning disable CS0618 // the overload the app calls
            var service = new LocalClubRecommendationAlgorithmServiceProvider().GetService(ClubDatabase);
#pragma warning restore CS0618

            var response = await service.GenerateClubRecommendationsAsync(Shot());
            var clubs = response.ClubRecommendations.ToList();

            Assert.Equal(ShaftFlex.S, response.RecommendedShaftFlex);
            Assert.Equal(new[] { "H01", "H02", "H06" }, clubs.Select(x => x.ClubHeadReferenceId).OrderBy(x => x));
            // Recommendations come ranked by total distance, longest first.
            Assert.Equal(clubs.Select(x => x.TotalDistance).OrderByDescending(x => x), clubs.Select(x => x.TotalDistance));
            Assert.All(clubs, x => Assert.InRange(x.CarryDistance, 150, 300));
            // H01 tests at 11.0 deg / 2500 rpm against 12.0 / 2800 for the player's H07.
            var h01 = clubs.Single(x => x.ClubHeadReferenceId == "H01");
            // Gains are the candidate head minus the player's own: 11.0 − 12.0 = −1.0 deg and 2500
            // − 2800 = −300 rpm.
            Assert.Equal(("Acme", "Alpha", -1.0, -300.0), (h01.ClubHeadBrand, h01.ClubHeadModel, h01.LaunchAnglePotentialGain, h01.SpinRatePotentialGain));

            // 100.4 mph is about 44.88 m/s; results are compared to six decimal places.
            var optimal = await service.GetOptimalShotAsync(100.4 / MphPerMps, -5);
            Assert.Equal(10.0, optimal.LaunchAngleDeg, 6);
            Assert.Equal(2900, optimal.SpinRpm, 6);
            // An angle of attack between the chart's whole degrees takes the nearest one.
            optimal = await service.GetOptimalShotAsync(100.4 / MphPerMps, -4.8);
            Assert.Equal(10.0, optimal.LaunchAngleDeg, 6);
            Assert.Equal(2900, optimal.SpinRpm, 6);
        }

        [Fact]
        public async Task LeftHandersOnlyGetHeadsMadeForThem()
        {
            // This overload uses LegacyDistanceCalculationService instead of the SDK flight model.
            var service = new LocalClubRecommendationAlgorithmServiceProvider().GetService(new LegacyDistanceCalculationService(), ClubDatabase);

            var response = await service.GenerateClubRecommendationsAsync(Shot(x => x.Handedness = Handedness.LeftHanded));

            // H02 and H05 are right-handed only; too few strict matches widen the search to H03.
            Assert.Equal(new[] { "H01", "H03", "H06" }, response.ClubRecommendations.Select(x => x.ClubHeadReferenceId).OrderBy(x => x));
        }

        [Fact]
        public async Task AnEncryptedClubDatabaseOpensWithItsPasswordOnly()
        {
            string encrypted = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                // An encrypted copy goes to the temp folder; the finally block deletes it even
                // when an assertion fails.
                new ExcelCryptographyService().SaveAs(File.ReadAllBytes(ClubDatabase), encrypted, "fitting-key");
                var provider = new LocalClubRecommendationAlgorithmServiceProvider();

                var service = provider.GetService(new LegacyDistanceCalculationService(), encrypted, "fitting-key");
                var response = await service.GenerateClubRecommendationsAsync(Shot());
                // The decrypted database gives the same three recommendations as the plain file.
                Assert.Equal(3, response.ClubRecommendations.Count());

                // ThrowsAny is used because the exception type for a wrong password is not fixed
                // here.
                Assert.ThrowsAny<Exception>(() => provider.GetService(new LegacyDistanceCalculationService(), encrypted, "wrong"));
            }
            finally
            {
                File.Delete(encrypted);
            }
        }
    }
}
