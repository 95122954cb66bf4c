/*
 * Immutable pair of distances from one simulated shot. The distance service returns zero for both
 * when the trajectory computation fails.
 */
namespace ClubRecommendationAlgorithm.Models
{
    public readonly struct CarryAndTotalDistance
    {
        public CarryAndTotalDistance(double carry, double total)
        {
            Carry = carry;
            Total = total;
        }

        public double Carry { get; }
        
        public double Total { get; }
    }
}
