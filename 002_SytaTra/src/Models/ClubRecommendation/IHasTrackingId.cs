/*
 * Lets models that have a settable TrackingId string be handled through one type.
 */
namespace SytaTra.Models.ClubRecommendation
{
    public interface IHasTrackingId
    {
        string TrackingId { get; set; }
    }
}
