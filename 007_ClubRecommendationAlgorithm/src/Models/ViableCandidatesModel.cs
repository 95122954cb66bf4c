using System.Collections.Generic;

namespace ClubRecommendationAlgorithm.Models
{
    /// <summary>
    /// Candidates left after filtering, and the flex chosen from them (None: no flex filter).
    /// </summary>
    internal sealed class ViableCandidatesModel
    {
        public IEnumerable<ClubModel> CandidateModels { get; set; }

        public ShaftFlex RecommendedFlexShaft { get; set; }
    }
}
