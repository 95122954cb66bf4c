/*
 * Scores and ranks replacement club heads for a player, starting from one measured shot.
 * GenerateClubRecommendationsAsync calls CreateCandidateScores, which first finds the average
 * launch and spin of the player's current head, from tested data or derived from loft when the
 * head is unknown. It then asks ListViableCandidatesAsync for candidates filtered by direction
 * tendency, handicap range, shaft flex and brand, and searches again with wider filters when too
 * few come back. Each candidate's tested averages become a predicted launch and spin, which are
 * scored and passed to the injected distance service. The caller then sorts, deduplicates and
 * trims the list. GamerInput is changed along the way, because ListViableCandidatesAsync writes
 * its MainVariable.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Extensions;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services.Interfaces;
using FlightEquationCSharp;

namespace ClubRecommendationAlgorithm.Services
{
    public class ClubRecommendationAlgorithmService : IClubRecommendationAlgorithmService, IOptimalShotDataService
    {
        /// <summary>
        /// Candidate count below which the second, widened search runs, used when the input does
        /// not say how many predictions it wants.
        /// </summary>
        private const int MinNumberOfDesiredPredictions = 3;
        private readonly IClubRecommendationDataService _clubRecommendationDataService;
        private readonly IDistanceCalculationService _distanceCalculationService;

        public ClubRecommendationAlgorithmService(
            IClubRecommendationDataService clubRecommendationDataService,
            IDistanceCalculationService distanceCalculationService)
        {
            _clubRecommendationDataService = clubRecommendationDataService;
            _distanceCalculationService = distanceCalculationService;
        }
        
        /// <summary>
        /// Computes all scores first, then sorts by the chosen key. It keeps the best-ranked entry
        /// for each head model and then for each reference id, and applies the optional count last.
        /// An unknown sortBy throws only after the data service has already been queried.
        /// </summary>
        public async ValueTask<ClubRecommendationResponse> GenerateClubRecommendationsAsync(GamerInput gamerInput, SortBy sortBy = SortBy.TotalDistance)
        {
            if (gamerInput is null)
            {
                throw new ArgumentNullException(nameof(gamerInput));
            }

            var candidateScores = await CreateCandidateScores(gamerInput).ConfigureAwait(false);

            IOrderedEnumerable<ScoredClubHeadModel> orderedClubHeads;

            switch (sortBy)
            {
                case SortBy.TotalScore:
                    orderedClubHeads = candidateScores.ScoredClubHeads.OrderByDescending(x => x.TotalScore);
                    break;
                case SortBy.TotalDistance:
                    orderedClubHeads = candidateScores.ScoredClubHeads.OrderByDescending(x => x.TotalDistance);
                    break;
                default:
                    throw new InvalidEnumArgumentException(nameof(sortBy), (int) sortBy, typeof(SortBy));
            }

            // OrderByDescending is stable and GroupBy keeps first-seen order, so First picks the
            // top-ranked row of each group and the ranking survives. Model is deduplicated before
            // ReferenceId, so two heads that share a model keep only the better one, even when
            // their ids differ.
            var dedupedList = orderedClubHeads
                .GroupBy(x => x.ClubHead.Model)
                .Select(x => x.First())
                .GroupBy(x => x.ClubHead.ReferenceId)
                .Select(x => x.First());

            // Take runs after deduplication, so the count applies to distinct heads. With no
            // value, every deduplicated head is returned.
            if (gamerInput.NumberOfDesiredPredictions.HasValue)
            {
                dedupedList = dedupedList.Take(gamerInput.NumberOfDesiredPredictions.Value);
            }

            // Deferred query: this projection runs each time the caller enumerates
            // ClubRecommendations, over the list already scored above.
            var clubRecommendationSubset = dedupedList
                .Select(x => new ClubRecommendationModel
                {
                    ClubHeadId = x.ClubHead.Id,
                    ClubHeadReferenceId = x.ClubHead.ReferenceId,
                    ClubHeadBrand = x.ClubHead.Brand,
                    ClubHeadModel = x.ClubHead.Model,
                    StatedLoft = x.ClubHead.StatedLoft,

                    LaunchAnglePotentialGain = x.LaunchAngleScore.PotentialGain,
                    LaunchAngleGainDelta = x.LaunchAngleScore.GainDelta,
                    LaunchAngleScore = x.LaunchAngleScore.CalculatedScore,

                    SpinRatePotentialGain = x.SpinRatesScore.PotentialGain,
                    SpinRateGainDelta = x.SpinRatesScore.GainDelta,
                    SpinRateScore = x.SpinRatesScore.CalculatedScore,

                    TotalScore = x.TotalScore,
                    TotalDistance = x.TotalDistance,

                    AverageLaunchAngleDeg = x.LaunchAngleScore.AverageFromTesting,
                    AverageSpinRateRpm = x.SpinRatesScore.AverageFromTesting,

                    CarryDistance = x.CarryDistance,
                });

            return new ClubRecommendationResponse
            {
                ClubRecommendations = clubRecommendationSubset,
                RecommendedShaftFlex = candidateScores.RecommendedShatFlex
            };
        }

        /// <summary>
        /// Builds a scored entry for every viable candidate. The player's reference averages must
        /// be known before the candidate search, because ListViableCandidatesAsync compares them
        /// with the measured shot to choose the main variable.
        /// </summary>
        private async Task<CandidateScoresModel> CreateCandidateScores(GamerInput gamerInput)
        {
            string playerClubHeadReferenceId = await _clubRecommendationDataService
                .GetClubHeadReferenceIdAsync(gamerInput.ClubReferenceId)
                .ConfigureAwait(false);

            AvgLaunchAngleSpinRate playersClubAverageShot;
            
            // A blank or unknown head id falls back to averages derived from the entered loft.
            if (string.IsNullOrWhiteSpace(playerClubHeadReferenceId))
            {
                playersClubAverageShot = GetTestShotForPlayersClub(gamerInput.Loft_deg);
            }
            else
            {
                IReadOnlyDictionary<string, AvgLaunchAngleSpinRate> launchAnglesAndSpinRates = 
                    await _clubRecommendationDataService
                        .GetAvgLaunchAnglesAndSpinRatesAsync(new[] {playerClubHeadReferenceId})
                        .ConfigureAwait(false);
                
                // The indexer throws if the data service returns no entry for the requested id.
                playersClubAverageShot = launchAnglesAndSpinRates[playerClubHeadReferenceId];
            }
            
            // Missing averages become 0 here and are used as 0 in every gain computed below.
            var gamerClubAverageLaunchAngleDeg = playersClubAverageShot.AvgLaunchAngleDeg.GetValueOrDefault();
            var gamerClubAverageSpinRpm = playersClubAverageShot.AvgSpinRateRpm.GetValueOrDefault();
            
            ViableCandidatesModel candidatesModel = await ListViableCandidatesAsync(gamerInput, gamerClubAverageLaunchAngleDeg, gamerClubAverageSpinRpm, false).ConfigureAwait(false);

            // If there are fewer candidates than wanted (default 3), a second search runs with
            // every direction tendency and handicap range allowed. Its result replaces the first
            // one even if it is still short. Count() enumerates the filtered query, and the loop
            // below enumerates it again.
            if (candidatesModel.CandidateModels.Count() < (gamerInput.NumberOfDesiredPredictions ?? MinNumberOfDesiredPredictions))
            {
                candidatesModel = await ListViableCandidatesAsync(gamerInput, gamerClubAverageLaunchAngleDeg, gamerClubAverageSpinRpm, true).ConfigureAwait(false);
            }

            var scoredClubs = new List<ScoredClubHeadModel>();
            foreach (var candidate in candidatesModel.CandidateModels)
            {
                scoredClubs.Add(new ScoredClubHeadModel(candidate.ClubHead));
            }
            
            // Reference ids whose tested averages are fetched in one batch. The player's own head
            // id is added when it is known.
            var referenceIdsFromTesting = scoredClubs.Select(x => x.ClubHead.ReferenceId).ToHashSet();

            if (!string.IsNullOrWhiteSpace(playerClubHeadReferenceId))
            {
                referenceIdsFromTesting.Add(playerClubHeadReferenceId);

                // The comparison ignores case, so a candidate whose id differs from the player's
                // only in casing is removed too.
                if (!gamerInput.IncludeGamerClubInResults)
                {
                    scoredClubs.RemoveAll(
                        x => string.Equals(x.ClubHead.ReferenceId, playerClubHeadReferenceId, StringComparison.OrdinalIgnoreCase));
                }
            }
            
            var avgLaunchAngleSpinRateFromTestingByClubReferenceId = 
                await _clubRecommendationDataService
                    .GetAvgLaunchAnglesAndSpinRatesAsync(referenceIdsFromTesting)
                    .ConfigureAwait(false);
            
            foreach (var scoredClub in scoredClubs)
            {
                // Every scored club's id was requested above. The indexer throws if the returned
                // dictionary lacks any of them.
                AvgLaunchAngleSpinRate testedAverages = avgLaunchAngleSpinRateFromTestingByClubReferenceId[scoredClub.ClubHead.ReferenceId];
                
                double spinRpm = testedAverages.AvgSpinRateRpm.GetValueOrDefault();
                scoredClub.SpinRatesScore.AverageFromTesting = spinRpm;
                // PotentialGain is the change expected from switching heads, and GainDelta is the
                // player's measured spin shifted by it. Example: measured 2600 rpm, player club
                // average 2800 and candidate average 2500 give a gain of −300 and a predicted spin
                // of 2300.
                scoredClub.SpinRatesScore.PotentialGain = spinRpm - gamerClubAverageSpinRpm;
                scoredClub.SpinRatesScore.GainDelta = gamerInput.TotalSpin_rpm + scoredClub.SpinRatesScore.PotentialGain;
                // Spin gain is scaled to hundreds of rpm so that it shares the launch-angle curve:
                // a gain of 125 rpm scores 0.5, the same as a 1.25° launch gain.
                scoredClub.SpinRatesScore.CalculatedScore = CalculateScore(scoredClub.SpinRatesScore.PotentialGain / 100d);

                double launchAngleDeg = testedAverages.AvgLaunchAngleDeg.GetValueOrDefault();
                // Launch values are rounded to one decimal, so 11.84° becomes 11.8. The gain is
                // rounded again after the subtraction.
                scoredClub.LaunchAngleScore.AverageFromTesting = Math.Round(launchAngleDeg, 1);
                scoredClub.LaunchAngleScore.PotentialGain = Math.Round(launchAngleDeg - gamerClubAverageLaunchAngleDeg, 1);
                scoredClub.LaunchAngleScore.GainDelta = gamerInput.LaunchAngle_deg + scoredClub.LaunchAngleScore.PotentialGain;
                // CalculateScore is a logistic curve of the absolute gain: about 0.998 at 0, 0.5
                // at 1.25 and about 0.002 at 2.5. Heads closest to the player's current averages
                // therefore score highest.
                scoredClub.LaunchAngleScore.CalculatedScore = CalculateScore(scoredClub.LaunchAngleScore.PotentialGain);

                // The weights depend only on the player's values, not on the candidate's. Within
                // one request every candidate's total uses the same weights, and only the two
                // curve scores differ.
                scoredClub.TotalScore = CalculateTotalScore(scoredClub, gamerInput, gamerClubAverageLaunchAngleDeg, gamerClubAverageSpinRpm);

                // Distance is simulated from the predicted launch and spin, together with the
                // player's own ball speed, azimuth and spin axis.
                CarryAndTotalDistance distanceCalculation = _distanceCalculationService
                    .CalculateTotalDistance(
                        gamerInput.BallSpeed_mps,
                        scoredClub.LaunchAngleScore.GainDelta,
                        gamerInput.Azimuth_deg,
                        scoredClub.SpinRatesScore.GainDelta,
                        gamerInput.SpinAxis_deg);

                scoredClub.TotalDistance = distanceCalculation.Total;
                scoredClub.CarryDistance = distanceCalculation.Carry;
            }

            return new CandidateScoresModel
            {
                ScoredClubHeads = scoredClubs,
                RecommendedShatFlex = candidatesModel.RecommendedFlexShaft
            };
        }

        /// <summary>
        /// Fallback averages for when the player's head has no tested data. Launch is loft plus 1°,
        /// and spin steps up by loft band. Example: loft 8 gives 9° and 2000 rpm, loft 10.5 gives
        /// 11.5° and 2800 rpm, and loft 11 or more gives 3200 rpm.
        /// </summary>
        private static AvgLaunchAngleSpinRate GetTestShotForPlayersClub(double loftDeg)
        {
            double avgLaunch = loftDeg + 1d;

            if (loftDeg < 9d)
            {
                return new AvgLaunchAngleSpinRate(avgLaunch, 2000d);
            }
            
            if (loftDeg >= 9d && loftDeg < 10d)
            {
                return new AvgLaunchAngleSpinRate(avgLaunch, 2400d);
            }
            
            if (loftDeg >= 10d && loftDeg < 11d)
            {
                return new AvgLaunchAngleSpinRate(avgLaunch, 2800d);
            }
            
            return new AvgLaunchAngleSpinRate(avgLaunch, 3200d);
        }

        /// <summary>
        /// See: https://math.stackexchange.com/questions/697008/defining-a-s-shaped-curve-with-values-between-0-and-1
        /// </summary>
        /// <param name="gainDelta">Launch angle or spin rate gain</param>
        /// <returns>Score between 0 and 1</returns>
        private static double CalculateScore(double gainDelta) => 1d / (1d + Math.Exp(5d * (Math.Abs(gainDelta) - 1.25d)));

        /// <summary>
        /// Runs one candidate search. The relative deviation of the measured shot from the player's
        /// club averages decides MainVariable, which is written onto gamerInput before it is passed
        /// to the data service. Example: measured 10° against 12° gives 0.2 and measured 2500 rpm
        /// against 2800 gives about 0.11, so LaunchAngle wins. A tie picks SpinRpm.
        /// </summary>
        private async Task<ViableCandidatesModel> ListViableCandidatesAsync(GamerInput gamerInput, double launchAngleDeg, double spinRpm, bool secondPass)
        {
            var launchAngleDelta = Math.Abs((gamerInput.LaunchAngle_deg - launchAngleDeg) / gamerInput.LaunchAngle_deg);
            var spinRpmRateDelta = Math.Abs((gamerInput.TotalSpin_rpm - spinRpm) / gamerInput.TotalSpin_rpm);
            gamerInput.MainVariable = launchAngleDelta > spinRpmRateDelta ? MainVariable.LaunchAngle : MainVariable.SpinRpm;
            
            var desiredDirectionTendencies = GetDesiredDirectionTendencies(gamerInput.OfflineDistance_m, secondPass);
            var acceptableHandicapRanges = GetAcceptableHandicapRanges(gamerInput.AestheticPreference, gamerInput.Handicap, secondPass);
            
            var acceptedClubs =
                await _clubRecommendationDataService.GetClubCandidatesAsync(
                    gamerInput,
                    desiredDirectionTendencies,
                    acceptableHandicapRanges).ConfigureAwait(false);

            // The flex is chosen from the flexes present among the unfiltered candidates and then
            // used to filter them. None leaves every candidate in, including those without a
            // shaft.
            var acceptableShaftFlex = GetAcceptableShaftFlex(gamerInput, acceptedClubs);
            
            if (acceptableShaftFlex != ShaftFlex.None)
            {
                acceptedClubs = acceptedClubs.Where(x => x.ClubShaft?.Flex == acceptableShaftFlex);
            }

            // The flex and brand filters also apply on the second pass, so a widened search can
            // still return few candidates.
            if (gamerInput.ExcludedBrands != null && gamerInput.ExcludedBrands.Any())
            {
                acceptedClubs = acceptedClubs.Where(x => !gamerInput.ExcludedBrands.Contains(x.ClubHead.Brand));
            }

            return new ViableCandidatesModel
            {
                CandidateModels = acceptedClubs,
                RecommendedFlexShaft = acceptableShaftFlex
            };
        }

        /// <summary>
        /// NotAtAll, or the second pass, allows every range except None. Somewhat allows a band of
        /// ±1 around the handicap: 11 gives _0to10 and _11to15, and 20 gives _16to20 and _20plus.
        /// VeryMuch allows only the exact range. Any other preference on a first pass returns an
        /// empty list.
        /// </summary>
        private static IEnumerable<HandicapRange> GetAcceptableHandicapRanges(
            AestheticPreference aestheticPreference,
            int gamerInputHandicap,
            bool secondPass)
        {
            var results = new List<HandicapRange>();

            if (aestheticPreference == AestheticPreference.NotAtAll || secondPass)
            {
                results.AddRange(Enum.GetValues(typeof(HandicapRange)).Cast<HandicapRange>().Where(x => x != HandicapRange.None));
            }
            else if (aestheticPreference == AestheticPreference.Somewhat)
            {
                if (gamerInputHandicap - 1 <= 10)
                {
                    results.Add(HandicapRange._0to10);
                }

                if (gamerInputHandicap + 1 >= 11 && gamerInputHandicap - 1 <= 15)
                {
                    results.Add(HandicapRange._11to15);
                }

                if (gamerInputHandicap + 1 >= 16 && gamerInputHandicap - 1 <= 20)
                {
                    results.Add(HandicapRange._16to20);
                }

                if (gamerInputHandicap + 1 >= 21)
                {
                    results.Add(HandicapRange._20plus);
                }
            }
            else if (aestheticPreference == AestheticPreference.VeryMuch)
            {
                if (gamerInputHandicap <= 10)
                {
                    results.Add(HandicapRange._0to10);
                }
                else if (gamerInputHandicap >= 11 && gamerInputHandicap <= 15)
                {
                    results.Add(HandicapRange._11to15);
                }
                else if (gamerInputHandicap >= 16 && gamerInputHandicap <= 20)
                {
                    results.Add(HandicapRange._16to20);
                }
                else if (gamerInputHandicap >= 21)
                {
                    results.Add(HandicapRange._20plus);
                }
            }

            return results;
        }

        /// <summary>
        /// The first pass converts the offline distance to yards and maps it through five
        /// contiguous bands split at ±15 and ±30. Each finite value lands in exactly one band and
        /// yields two or three tendencies. −15 and 15 fall in the middle band, and −30 and 30 in
        /// the inner side bands. The second pass allows every tendency except None.
        /// </summary>
        private static IEnumerable<DirectionTendency> GetDesiredDirectionTendencies(double offlineDist_m, bool secondPass)
        {
            var results = new List<DirectionTendency>();

            if (secondPass)
            {
                results.AddRange(Enum.GetValues(typeof(DirectionTendency)).Cast<DirectionTendency>().Where(x => x != DirectionTendency.None));
            }
            else
            {
                var offlineDist_yd = offlineDist_m.MetersToYards();
                
                if (offlineDist_yd < -30)
                {
                    results.Add(DirectionTendency.Right);
                    results.Add(DirectionTendency.StraightRight);
                }

                if (offlineDist_yd >= -30 && offlineDist_yd < -15)
                {
                    results.Add(DirectionTendency.StraightRight);
                    results.Add(DirectionTendency.Straight);
                }

                if (offlineDist_yd >= -15 && offlineDist_yd <= 15)
                {
                    results.Add(DirectionTendency.StraightRight);
                    results.Add(DirectionTendency.Straight);
                    results.Add(DirectionTendency.StraightLeft);
                }

                if (offlineDist_yd > 15 && offlineDist_yd <= 30)
                {
                    results.Add(DirectionTendency.Straight);
                    results.Add(DirectionTendency.StraightLeft);
                }

                if (offlineDist_yd > 30)
                {
                    results.Add(DirectionTendency.StraightLeft);
                    results.Add(DirectionTendency.Left);
                }
            }

            return results;
        }

        /// <summary>
        /// Weighted mean of the two curve scores. Each weight is the player's club average divided
        /// by its distance from the measured value, so the variable measured closer to its average
        /// weighs more. A zero distance becomes 0.1° or 1 rpm to avoid dividing by zero. Example:
        /// 12° against 10° gives weight 6, 2800 against 2500 rpm gives about 9.33, and scores 0.5
        /// and 0.2 give (3 + 1.87) / 15.33 ≈ 0.32.
        /// </summary>
        private static double CalculateTotalScore(
            ScoredClubHeadModel scoredClub,
            GamerInput gamerInput,
            double launchAngleDeg,
            double spinRpm)
        {
            var deltaLaunchAngle = launchAngleDeg - gamerInput.LaunchAngle_deg;
            var deltaSpinRate = spinRpm - gamerInput.TotalSpin_rpm;

            if (deltaLaunchAngle == 0)
            {
                deltaLaunchAngle = .1;
            }

            if (deltaSpinRate == 0)
            {
                deltaSpinRate = 1;
            }
            
            var launchAngleRatio = Math.Abs(launchAngleDeg / deltaLaunchAngle);
            var spinRateRatio = Math.Abs(spinRpm / deltaSpinRate);
            var launchAngleWeightedScore = (scoredClub.LaunchAngleScore.CalculatedScore * launchAngleRatio);
            var spinRateWeightedScore = (scoredClub.SpinRatesScore.CalculatedScore * spinRateRatio);
            return (launchAngleWeightedScore + spinRateWeightedScore) / (spinRateRatio + launchAngleRatio);
        }

        /// <summary>
        /// Clamps club speed to 84–115 mph, then checks windows that widen by 10 mph per pass, from
        /// 0 to 40. Within each pass it tries XX, X, S, R, then A (male only) or L, and returns the
        /// first flex present among the candidates. Example: at 100 mph with only X and R
        /// available, nothing matches on the first pass; on the second, X matches (110 ≥ 105)
        /// before R is tested. None is returned when there are no flexes at all or nothing matched.
        /// </summary>
        private ShaftFlex GetAcceptableShaftFlex(GamerInput gamerInput, IEnumerable<ClubModel> clubCandidates)
        {
            var flexes = clubCandidates.Select(x => x.ClubShaft?.Flex ?? ShaftFlex.None).Where(x => x != ShaftFlex.None).Distinct();

            if (!flexes.Any())
            {
                return ShaftFlex.None;
            }
            
            double clubSpeedMph = gamerInput.ClubSpeed_mps.MetersPerSecondToMilesPerHour();

            // Clamping to 84 puts slow speeds below 85, so they reach A or L on the first pass.
            // Clamping to 115 makes the top speed reach XX at once.
            if (clubSpeedMph < 84d)
            {
                clubSpeedMph = 84d;
            }
            else if (clubSpeedMph > 115d)
            {
                clubSpeedMph = 115d;
            }
            
            for (int i = 0; i < 50; i += 10)
            {
                if (clubSpeedMph + i >= 115 && flexes.Contains(ShaftFlex.XX))
                {
                    return ShaftFlex.XX;
                }
                
                if (clubSpeedMph + i >= 105 && clubSpeedMph - i < 115 && flexes.Contains(ShaftFlex.X))
                {
                    return ShaftFlex.X;
                }
                
                if (clubSpeedMph + i >= 95 && clubSpeedMph - i < 105 && flexes.Contains(ShaftFlex.S))
                {
                    return ShaftFlex.S;
                }
                
                if (clubSpeedMph + i >= 85 && clubSpeedMph - i < 95 && flexes.Contains(ShaftFlex.R))
                {
                    return ShaftFlex.R;
                }
                
                if (clubSpeedMph - i < 85)
                {
                    if (gamerInput.Gender == Gender.Male && flexes.Contains(ShaftFlex.A))
                    {
                        return ShaftFlex.A;
                    }

                    if (flexes.Contains(ShaftFlex.L))
                    {
                        return ShaftFlex.L;
                    }
                }
            }
            
            return ShaftFlex.None;
        }
        
        /// <summary>
        /// Passes the request straight to the data service and takes no part in the recommendation
        /// flow.
        /// </summary>
        public async ValueTask<OptimalShot> GetOptimalShotAsync(double headSpeedMps, double angleOfAttackDeg)
        {
            return await _clubRecommendationDataService
                .GetOptimalShotAsync(headSpeedMps, angleOfAttackDeg)
                .ConfigureAwait(false);
        }
    }
}
