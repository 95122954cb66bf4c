/*
 * Identity and catalog data for one club head. Recommendations are deduplicated by Model, then by
 * ReferenceId.
 */
namespace ClubRecommendationAlgorithm.Models
{
    public class ClubHeadModel
    {
        public long Id { get; set; }
        
        public string ReferenceId { get; set; }
        
        public string Brand { get; set; }
        
        public string Model { get; set; }

        public double? StatedLoft { get; set; }
    }
}
