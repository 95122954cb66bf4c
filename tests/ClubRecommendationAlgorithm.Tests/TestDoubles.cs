using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services.Interfaces;
using SytaTra;

namespace ClubRecommendationAlgorithm.Tests
{
    /// <summary>
    /// In-memory club data for the algorithm's rules: each club has one direction tendency and one
    /// handicap range, and is offered when both are among the requested ones. Records each request.
    /// </summary>
    internal sealed class ClubData : IClubRecommendationDataService
    {
        /// <summary>
        /// Each club keeps exactly one tendency and one range, and the same club may be added more
        /// than once.
        /// </summary>
        private readonly List<(ClubModel Club, DirectionTendency Tendency, HandicapRange Range)> _clubs = new();
        /// <summary>
        /// Keyed by head id, so a later Add or PlayersClub for the same head replaces the earlier
        /// launch and spin.
        /// </summary>
        private readonly Dictionary<string, AvgLaunchAngleSpinRate> _averages = new();
        /// <summary>
        /// Filled only by PlayersClub, so clubs made by Add cannot be looked up by club id.
        /// </summary>
        private readonly Dictionary<string, string> _headOfClub = new();

        public List<(List<DirectionTendency> Tendencies, List<HandicapRange> Ranges)> Requests { get; } = new();

        public ClubData Add(string headId, string brand, string model, double launchDeg, double spinRpm,
            ShaftFlex flex = ShaftFlex.S, DirectionTendency tendency = DirectionTendency.Straight, HandicapRange range = HandicapRange._11to15)
        {
            // The id is built from head and flex: Add("h1", ...) with the default flex gives
            // "club-h1-S". ShaftFlex.None gives a club with no shaft.
            var club = new ClubModel
            {
                ReferenceId = "club-" + headId + "-" + flex,
                ClubHead = new ClubHeadModel { ReferenceId = headId, Brand = brand, Model = model },
                ClubShaft = flex == ShaftFlex.None ? null : new ClubShaftModel { ReferenceId = "shaft-" + flex, Flex = flex },
            };
            _clubs.Add((club, tendency, range));
            _averages[headId] = new AvgLaunchAngleSpinRate(launchDeg, spinRpm);
            return this;
        }

        public ClubData PlayersClub(string clubId, string headId, double launchDeg, double spinRpm)
        {
            _headOfClub[clubId] = headId;
            _averages[headId] = new AvgLaunchAngleSpinRate(launchDeg, spinRpm);
            return this;
        }

        /// <summary>
        /// Gives null both for a null id and for a club never passed to PlayersClub.
        /// </summary>
        public ValueTask<string> GetClubHeadReferenceIdAsync(string clubReferenceId) =>
            new(clubReferenceId != null && _headOfClub.TryGetValue(clubReferenceId, out var head) ? head : null);

        /// <summary>
        /// Ids with no average are left out rather than mapped to null. A repeated id makes
        /// ToDictionary throw.
        /// </summary>
        public ValueTask<IReadOnlyDictionary<string, AvgLaunchAngleSpinRate>> GetAvgLaunchAnglesAndSpinRatesAsync(IEnumerable<string> clubReferenceIds) =>
            new(clubReferenceIds.Where(_averages.ContainsKey).ToDictionary(x => x, x => _averages[x]));

        public ValueTask<IEnumerable<ClubModel>> GetClubCandidatesAsync(GamerInput gamerInput, IEnumerable<DirectionTendency> desiredDirectionTendencies, IEnumerable<HandicapRange> acceptableHandicapRanges)
        {
            // Both sequences are read once here because they are searched for every club and also
            // kept in Requests.
            var tendencies = desiredDirectionTendencies.ToList();
            var ranges = acceptableHandicapRanges.ToList();
            Requests.Add((tendencies, ranges));
            // A club is offered only when both its tendency and its range were requested. An empty
            // list of either gives no candidates.
            return new(_clubs.Where(x => tendencies.Contains(x.Tendency) && ranges.Contains(x.Range)).Select(x => x.Club).ToList());
        }

        /// <summary>
        /// The shot carries the two arguments unchanged: launch = head speed, spin = angle of
        /// attack.
        /// </summary>
        public ValueTask<OptimalShot> GetOptimalShotAsync(double headSpeedMps, double angleOfAttackDeg) =>
            new(new OptimalShot { LaunchAngleDeg = headSpeedMps, SpinRpm = angleOfAttackDeg });
    }

    /// <summary>
    /// Distance as a plain function of launch and spin, so rankings in the tests are known:
    /// total = 10 x launch + spin / 100, carry 10 less.
    /// </summary>
    internal sealed class LinearDistance : IDistanceCalculationService
    {
        /// <summary>
        /// Only launch and spin count. For example, launch 12 and spin 2500 give total 145 and
        /// carry 135.
        /// </summary>
        public CarryAndTotalDistance CalculateTotalDistance(double ballSpeedMps, double launchAngleDeg, double azimuthDeg, double spinRpm, double spinAxisDeg, int numberPoints = 2000)
        {
            double total = 10 * launchAngleDeg + spinRpm / 100;
            return new CarryAndTotalDistance(total - 10, total);
        }
    }
}
