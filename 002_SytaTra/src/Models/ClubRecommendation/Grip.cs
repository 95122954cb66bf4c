/*
 * Grip details with id and SKU, the club brand and the grip brand as separate strings, the grip
 * model and an optional weight.
 */
namespace SytaTra.Models.ClubRecommendation;

public sealed class Grip
{
    public string Id { get; set; }
    public string SKU { get; set; }
    public string ClubBrand { get; set; }
    public string Brand { get; set; }
    public string GripModel { get; set; }
    public double? Weight { get; set; }
}
