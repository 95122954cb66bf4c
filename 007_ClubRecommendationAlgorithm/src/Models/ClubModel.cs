/*
 * One club returned by the candidate search: a head paired with a shaft.
 */
namespace ClubRecommendationAlgorithm.Models
{
    public class ClubModel
    {
        public long Id { get; set; }
        
        public string ReferenceId { get; set; }

        public ClubHeadModel ClubHead { get; set; }
        
        public ClubShaftModel ClubShaft { get; set; }
    }
}
