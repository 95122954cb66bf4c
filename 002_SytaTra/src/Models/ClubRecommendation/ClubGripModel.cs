/*
 * Grip details keyed by SKU, with club, brand, model and an optional stated weight in grams.
 */
namespace SytaTra.Models.ClubRecommendation;

public class ClubGripModel : IHasSku
{
    public string Sku { get; set; }
    public string Club { get; set; }
    public string Brand { get; set; }
    public string Model { get; set; }
    public double? StatedWeightGrams { get; set; }
}
