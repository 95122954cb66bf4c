/*
 * Final result of the service: the recommendations in the chosen sort order, plus the recommended
 * shaft flex.
 */
using System.Collections.Generic;

namespace ClubRecommendationAlgorithm.Models
{
    public class ClubRecommendationResponse
    {
        public IEnumerable<ClubRecommendationModel> ClubRecommendations { get; set; }
        
        public ShaftFlex RecommendedShaftFlex { get; set; }
    }
}
