/*
 * A shaft option. Its Flex is used to filter candidates and to choose the recommended flex.
 */
namespace ClubRecommendationAlgorithm.Models
{
    public class ClubShaftModel
    {
        public long Id { get; set; }
        
        public string ReferenceId { get; set; }
        
        public ShaftFlex Flex { get; set; }
    }
}
