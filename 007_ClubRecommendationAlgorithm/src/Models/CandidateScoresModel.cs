/*
 * Internal result of candidate scoring: the scored club heads plus the shaft flex chosen for them.
 */
using System.Collections.Generic;

namespace ClubRecommendationAlgorithm.Models
{
    internal sealed class CandidateScoresModel
    {
        public List<ScoredClubHeadModel> ScoredClubHeads { get; set; }

        public ShaftFlex RecommendedShatFlex { get; set; }
    }
}
