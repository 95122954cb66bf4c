using System;
using ClubRecommendationAlgorithm.Services;
using Xunit;

namespace ClubRecommendationAlgorithm.Tests
{
    public class LegacyDistanceCalculationServiceTests
    {
        // Runs behind the SDK's licence check (BehindSdkKey).
        [Fact]
        public void CarryAndTotalComeFromTheProgramsFlightModel()
        {
#pragma warning disable CS0618 // the distance service the app's provider uses
            var service = new LegacyDistanceCalculationService();
#pragma warning restore CS0618

            var straight = service.CalculateTotalDistance(67, 11, 0, 2900, 0);
            Assert.InRange(straight.Carry, 180, 280);
            Assert.InRange(straight.Total - straight.Carry, -1, 1);

            // Carry is measured from the tee, total is the furthest point down the target line.
            var pushed = service.CalculateTotalDistance(67, 11, 10, 2900, 0);
            Assert.InRange(pushed.Carry - straight.Carry, -1, 1);
            Assert.InRange(pushed.Total - pushed.Carry * Math.Cos(10 * Math.PI / 180), -1, 1);

            var moreSpin = service.CalculateTotalDistance(67, 11, 0, 4500, 0);
            Assert.NotEqual(straight.Carry, moreSpin.Carry);
        }
    }
}
