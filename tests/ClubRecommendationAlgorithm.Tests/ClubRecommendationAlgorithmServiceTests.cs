using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services;
using SytaTra;
using Xunit;

namespace ClubRecommendationAlgorithm.Tests
{
    public class ClubRecommendationAlgorithmServiceTests
    {
        /// <summary>
        /// Exact, since one mile per hour is 0.44704 m/s; tests state speeds in mph and divide by
        /// this to get the m/s the input takes.
        /// </summary>
        private const double MphPerMps = 2.2369362920544025;
        /// <summary>
        /// Exact, since one yard is 0.9144 m; offline distances are stated in yards and divided by
        /// this.
        /// </summary>
        private const double YardsPerMeter = 1.0936132983377078;

        // Loft 10.5 with no known club gives the baseline 11.5 deg / 2800 rpm.
        private static GamerInput Shot(Action<GamerInput> change = null)
        {
            var input = new GamerInput
            {
                BallSpeed_mps = 67,
                ClubSpeed_mps = 100 / MphPerMps,
                LaunchAngle_deg = 11,
                TotalSpin_rpm = 2900,
                Loft_deg = 10.5,
                Handicap = 12,
                AestheticPreference = AestheticPreference.VeryMuch,
            };
            // Runs after the defaults, so each test overrides only the fields it cares about.
            change?.Invoke(input);
            return input;
        }

        private static ClubRecommendationAlgorithmService Service(ClubData data) => new ClubRecommendationAlgorithmService(data, new LinearDistance());

        [Fact]
        public async Task RanksByTheChosenOrderKeepsTheBestOfEachModelDropsExcludedBrandsAndLimitsTheCount()
        {
            // Distances (launch delta x 10 + spin delta / 100): A 151, C 148, A2 145, B 129 (X is excluded).
            var data = new ClubData()
                .Add("A", "Acme", "Alpha", 13, 2500)
                .Add("A2", "Acme", "Alpha", 12.5, 2400)
                .Add("B", "Birdie", "Swift", 11, 2300)
                .Add("C", "Condor", "Max", 12, 3200)
                .Add("X", "Dropco", "Far", 99, 9900);
            var service = Service(data);

            var byDistance = await service.GenerateClubRecommendationsAsync(Shot(x => x.ExcludedBrands = new[] { "Dropco" }), SortBy.TotalDistance);
            // A2 shares the Acme Alpha model with A and scores lower, so only A is kept; X is
            // dropped for its excluded brand.
            Assert.Equal(new[] { "A", "C", "B" }, byDistance.ClubRecommendations.Select(x => x.ClubHeadReferenceId));
            var best = byDistance.ClubRecommendations.First();
            Assert.Equal(151, best.TotalDistance, 6);
            Assert.Equal(141, best.CarryDistance, 6);

            // Scores favour the smallest gains over the baseline: C and B both move launch by 0.5 deg,
            // C moves spin less (400 against 500 rpm); A2 (1.0 deg) and A (1.5 deg) follow.
            var byScore = await service.GenerateClubRecommendationsAsync(Shot(x => { x.ExcludedBrands = new[] { "Dropco" }; x.NumberOfDesiredPredictions = 2; }), SortBy.TotalScore);
            // NumberOfDesiredPredictions = 2 cuts the score order after its first two entries.
            Assert.Equal(new[] { "C", "B" }, byScore.ClubRecommendations.Select(x => x.ClubHeadReferenceId));
        }

        [Fact]
        public async Task ThePlayersClubIsTheBaselineAndIsLeftOutUnlessAsked()
        {
            var data = new ClubData()
                .Add("A", "Acme", "Alpha", 13, 2500)
                .Add("B", "Birdie", "Swift", 11, 2300)
                .Add("MINE", "Dunlin", "Classic", 12, 2800)
                .PlayersClub("my-club", "MINE", 12, 2800);
            var service = Service(data);

            var known = await service.GenerateClubRecommendationsAsync(Shot(x => x.ClubReferenceId = "my-club"));
            var a = known.ClubRecommendations.Single(x => x.ClubHeadReferenceId == "A");
            // Gains are measured against MINE's 12 deg / 2800 rpm: A gives 13 - 12 = 1.0 and 2500
            // - 2800 = -300.
            Assert.Equal(1.0, a.LaunchAnglePotentialGain, 6);
            Assert.Equal(-300, a.SpinRatePotentialGain, 6);
            Assert.Equal(12.0, a.LaunchAngleGainDelta, 6);
            Assert.Equal(2600, a.SpinRateGainDelta, 6);
            Assert.DoesNotContain(known.ClubRecommendations, x => x.ClubHeadReferenceId == "MINE");

            var included = await service.GenerateClubRecommendationsAsync(Shot(x => { x.ClubReferenceId = "my-club"; x.IncludeGamerClubInResults = true; }));
            Assert.Contains(included.ClubRecommendations, x => x.ClubHeadReferenceId == "MINE");

            // Unknown club: the baseline comes from the loft (9.5 -> 10.5 deg, 2400 rpm).
            var fromLoft = await service.GenerateClubRecommendationsAsync(Shot(x => x.Loft_deg = 9.5));
            a = fromLoft.ClubRecommendations.Single(x => x.ClubHeadReferenceId == "A");
            // Against the loft baseline: 13 - 10.5 = 2.5 deg and 2500 - 2400 = 100 rpm.
            Assert.Equal(2.5, a.LaunchAnglePotentialGain, 6);
            Assert.Equal(100, a.SpinRatePotentialGain, 6);
        }

        [Theory]
        [InlineData(AestheticPreference.VeryMuch, 12, new[] { HandicapRange._11to15 })]
        [InlineData(AestheticPreference.VeryMuch, 25, new[] { HandicapRange._20plus })]
        [InlineData(AestheticPreference.Somewhat, 10, new[] { HandicapRange._0to10, HandicapRange._11to15 })]
        [InlineData(AestheticPreference.Somewhat, 16, new[] { HandicapRange._11to15, HandicapRange._16to20 })]
        [InlineData(AestheticPreference.NotAtAll, 3, new[] { HandicapRange._0to10, HandicapRange._11to15, HandicapRange._16to20, HandicapRange._20plus })]
        public async Task HandicapRangesFollowTheAestheticPreference(AestheticPreference preference, int handicap, HandicapRange[] expected)
        {
            // An empty data source is enough here, as only the recorded request is checked.
            var data = new ClubData();
            await Service(data).GenerateClubRecommendationsAsync(Shot(x => { x.AestheticPreference = preference; x.Handicap = handicap; }));

            // VeryMuch keeps only the player's own range; Somewhat adds the neighbouring range on
            // the side nearer the handicap (10 adds 11to15, 16 adds 11to15); NotAtAll takes every
            // range.
            Assert.Equal(expected, data.Requests[0].Ranges);
        }

        [Theory]
        [InlineData(-40, new[] { DirectionTendency.Right, DirectionTendency.StraightRight })]
        [InlineData(-20, new[] { DirectionTendency.StraightRight, DirectionTendency.Straight })]
        [InlineData(0, new[] { DirectionTendency.StraightRight, DirectionTendency.Straight, DirectionTendency.StraightLeft })]
        [InlineData(20, new[] { DirectionTendency.Straight, DirectionTendency.StraightLeft })]
        [InlineData(40, new[] { DirectionTendency.StraightLeft, DirectionTendency.Left })]
        public async Task DirectionTendenciesFollowTheOfflineDistance(double offlineYards, DirectionTendency[] expected)
        {
            var data = new ClubData();
            // Negative offline distances map to the right-hand tendencies and positive ones to the
            // left; 0 takes the three central ones.
            await Service(data).GenerateClubRecommendationsAsync(Shot(x => x.OfflineDistance_m = offlineYards / YardsPerMeter));

            Assert.Equal(expected, data.Requests[0].Tendencies);
        }

        [Fact]
        public async Task FewerCandidatesThanDesiredRelaxesTheFiltersOnce()
        {
            var data = new ClubData()
                .Add("A", "Acme", "Alpha", 13, 2500)
                .Add("B", "Birdie", "Swift", 11, 2300)
                .Add("L", "Lefty", "Hook", 12, 2600, tendency: DirectionTendency.Left, range: HandicapRange._20plus);

            var response = await Service(data).GenerateClubRecommendationsAsync(Shot());

            // The first request misses L, whose tendency and range lie outside the default shot's
            // filters; the second request takes every value but None, so L comes back.
            Assert.Equal(2, data.Requests.Count);
            Assert.Equal(Enum.GetValues<DirectionTendency>().Where(x => x != DirectionTendency.None), data.Requests[1].Tendencies);
            Assert.Equal(Enum.GetValues<HandicapRange>().Where(x => x != HandicapRange.None), data.Requests[1].Ranges);
            Assert.Equal(3, response.ClubRecommendations.Count());
        }

        [Theory]
        [InlineData(100, Gender.Male, new[] { ShaftFlex.R, ShaftFlex.S, ShaftFlex.X }, ShaftFlex.S)]
        [InlineData(120, Gender.Male, new[] { ShaftFlex.R, ShaftFlex.S, ShaftFlex.X }, ShaftFlex.X)]
        [InlineData(120, Gender.Male, new[] { ShaftFlex.R }, ShaftFlex.R)]
        [InlineData(80, Gender.Male, new[] { ShaftFlex.A, ShaftFlex.L }, ShaftFlex.A)]
        [InlineData(80, Gender.Female, new[] { ShaftFlex.A, ShaftFlex.L }, ShaftFlex.L)]
        public async Task TheShaftFlexFollowsClubSpeedAndOnlyThatFlexIsRecommended(double clubSpeedMph, Gender gender, ShaftFlex[] offered, ShaftFlex expected)
        {
            var data = new ClubData();
            foreach (var flex in offered)
            {
                // Each flex gets its own brand and model, so no head is dropped as a duplicate
                // model.
                data.Add("H-" + flex, "Brand" + flex, "Model" + flex, 12, 2600, flex);
            }

            var response = await Service(data).GenerateClubRecommendationsAsync(Shot(x => { x.ClubSpeed_mps = clubSpeedMph / MphPerMps; x.Gender = gender; }));

            // With only R offered at 120 mph, R is still the flex chosen and listed.
            Assert.Equal(expected, response.RecommendedShaftFlex);
            Assert.Equal(new[] { "H-" + expected }, response.ClubRecommendations.Select(x => x.ClubHeadReferenceId));
        }

        [Fact]
        public async Task MissingInputOrUnknownSortOrderIsRefused()
        {
            var service = Service(new ClubData().Add("A", "Acme", "Alpha", 13, 2500));

            await Assert.ThrowsAsync<ArgumentNullException>(async () => await service.GenerateClubRecommendationsAsync(null));
            // 42 is not a defined SortBy member.
            await Assert.ThrowsAsync<InvalidEnumArgumentException>(async () => await service.GenerateClubRecommendationsAsync(Shot(), (SortBy)42));
        }
    }
}
