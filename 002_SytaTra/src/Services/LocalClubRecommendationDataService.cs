/*
 * Answers club recommendation queries from a local club database reader: it averages test-shot
 * launch data per clubhead, filters recommendable clubs into candidate models, maps a club id to
 * its clubhead id, and picks the nearest optimal-shot table row. Each method queries the reader
 * again on every call and returns a completed ValueTask, so no state is kept between calls.
 */
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Extensions;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services.Interfaces;
using SytaTra.Exceptions;
using SytaTra.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SytaTra.Services;

internal sealed class LocalClubRecommendationDataService : IClubRecommendationDataService, IOptimalShotDataService
{
    private readonly ILocalClubDbReaderService _localClubDbReaderService;

    public LocalClubRecommendationDataService(ILocalClubDbReaderService localClubDbReaderService)
    {
        _localClubDbReaderService = localClubDbReaderService;
    }

    public ValueTask<IReadOnlyDictionary<string, AvgLaunchAngleSpinRate>> GetAvgLaunchAnglesAndSpinRatesAsync(IEnumerable<string> clubReferenceIds)
    {
        // This query is lazy and is re-enumerated for each test shot below; the ids are matched
        // with default case-sensitive string equality, and requested ids that match no clubhead
        // are dropped.
        var applicableClubHeadReferenceIds = _localClubDbReaderService.GetClubheads()
                                        .Where(x => clubReferenceIds.Contains(x.Id))
                                        .Select(x => x.Id);

        // For example, a clubhead with two shots at 10 and 14 degrees and 2000 and 3000 rpm maps
        // to (12, 2500); a clubhead with no shots is absent from the result, and grouping keeps
        // the dictionary keys unique.
        var avgLaunchAnglesAndSpinRates = _localClubDbReaderService.GetTestShots()
                                             .Where(x => applicableClubHeadReferenceIds.Contains(x.ClubHeadId))
                                             .GroupBy(x => x.ClubHeadId)
                                             .Select(x => new
                                             {
                                                 ClubHeadReferenceId = x.Key,
                                                 Values = new AvgLaunchAngleSpinRate(
                                                              avgLaunchAngleDeg: x.Average(y => y.LaunchAngle_deg),
                                                              avgSpinRateRpm: x.Average(y => y.TotalSpin_rpm)
                                                          )
                                             })
                                             .ToDictionary(x => x.ClubHeadReferenceId, x => x.Values);

        return new ValueTask<IReadOnlyDictionary<string, AvgLaunchAngleSpinRate>>(avgLaunchAnglesAndSpinRates);
    }

    public ValueTask<IEnumerable<ClubModel>> GetClubCandidatesAsync(GamerInput gamerInput, IEnumerable<DirectionTendency> desiredDirectionTendencies, IEnumerable<HandicapRange> acceptableHandicapRanges)
    {
        IEnumerable<SytaTra.Models.ClubRecommendation.Club> candidateClubs = _localClubDbReaderService.GetClubs()
                                                                                    .Where(x => x.ClubClass == SytaTra.ClubClass.Recommendable);
        // Any handedness value other than these two cases leaves the candidates unfiltered by
        // hand.
        switch (gamerInput.Handedness)
        {
            case Handedness.LeftHanded:
                candidateClubs = candidateClubs.Where(x => x.Clubhead?.IsAvailableLeftHanded == true);
                break;
            case Handedness.RightHanded:
                candidateClubs = candidateClubs.Where(x => x.Clubhead?.IsAvailableRightHanded == true);
                break;
        }

        // A club passes if at least one of its tendencies and at least one of its handicap ranges
        // appear in the given lists, so an empty list excludes every club.
        candidateClubs = candidateClubs.Where(x => x.Clubhead.DirectionTendencyList.Any(y => desiredDirectionTendencies.Contains(y)))
                                       .Where(x => x.Clubhead.TargetHandicapRangeList.Any(y => acceptableHandicapRanges.Contains(y)));

        // Do not include any clubs that are not in the test dataset.
        candidateClubs = candidateClubs.Where(x => _localClubDbReaderService.GetTestShots().Any(y => y.ClubHeadId == x.Clubhead?.Id));

        List<ClubModel> candidates = new List<ClubModel>();

        // The deferred filters run here, and GetTestShots is called again for each club that
        // reaches the test-shot check.
        foreach (var candidateClub in candidateClubs)
        {
            ClubModel candidate = new ClubModel()
            {
                 ReferenceId = candidateClub.Id
            };

            if(candidateClub.Clubhead != null)
            {
                candidate.ClubHead = new ClubHeadModel()
                { 
                    Brand = candidateClub.Clubhead.Brand, 
                    Model = candidateClub.Clubhead.Model,
                    ReferenceId = candidateClub.Clubhead.Id,
                    StatedLoft = candidateClub.Clubhead.StatedLoft
                };
            }

            // A club with no shaft keeps ClubShaft unset instead of failing.
            if (candidateClub.Shaft != null)
            {
                candidate.ClubShaft = new ClubShaftModel()
                {
                    Flex = candidateClub.Shaft.Flex,
                    ReferenceId = candidateClub.Shaft.Id
                };
            }

            candidates.Add(candidate);
        }

        return new ValueTask<IEnumerable<ClubModel>>(candidates);
    }

    public ValueTask<string> GetClubHeadReferenceIdAsync(string clubReferenceId)
    {
        // The match ignores case and takes the first club found; the result is null when no club
        // matches or the matching club has no clubhead.
        return new ValueTask<string>(
            _localClubDbReaderService.GetClubs()
                                     .Where(x => string.Equals(x.Id, clubReferenceId, StringComparison.OrdinalIgnoreCase))
                                     .Select(x => x.Clubhead?.Id)
                                     .FirstOrDefault()
        );
    }

    public ValueTask<OptimalShot> GetOptimalShotAsync(double headSpeedMps, double angleOfAttackDeg)
    {
        double headSpeedMph = headSpeedMps.MetersPerSecondToMilesPerHour();

        // The angle of attack is taken as the nearest table value, then the head speed as the
        // nearest one for it. A missing head speed counts as zero.
        var nearestOptimalRecords = _localClubDbReaderService.GetOptimalData()
                                                            .OrderBy(x => Math.Abs(x.AngleOfAttack.GetValueOrDefault() - angleOfAttackDeg))
                                                            .ThenBy(x => Math.Abs(x.HeadSpeed.GetValueOrDefault() - headSpeedMph));

        // This is null only when the table is empty.
        var optimalRecord = nearestOptimalRecords.FirstOrDefault();

        // A missing launch angle or spin in the chosen row is returned as zero.
        return new ValueTask<OptimalShot>(new OptimalShot()
        {
            LaunchAngleDeg = optimalRecord.LaunchAngle.GetValueOrDefault(),
            SpinRpm = optimalRecord.Spin.GetValueOrDefault()
        });
    }
}
