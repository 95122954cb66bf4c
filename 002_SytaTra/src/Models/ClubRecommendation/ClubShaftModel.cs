/*
 * Shaft details keyed by SKU: brand, model, material, flex, an optional weight in grams, and
 * kickpoint and torque held as text.
 */
namespace SytaTra.Models.ClubRecommendation;

public class ClubShaftModel : IHasSku
{
    public string Sku { get; set; }
    public string Brand { get; set; }
    public string Model { get; set; }
    public double? StatedWeightGrams { get; set; }
    public string Material { get; set; }
    public ShaftFlex Flex { get; set; }
    public string Kickpoint { get; set; }
    public string Torque { get; set; }
}
