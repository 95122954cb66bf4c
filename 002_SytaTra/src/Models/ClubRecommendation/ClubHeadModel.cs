/*
 * Describes a clubhead keyed by SKU, with brand, model, family, type, left- and right-handed
 * availability, and an optional loft and year.
 */
using System.Collections.Generic;
using ClubRecommendationAlgorithm;

namespace SytaTra.Models.ClubRecommendation;

public class ClubHeadModel : IHasSku
{
    public string Sku { get; set; }
    public string Brand { get; set; }
    public string Model { get; set; }
    public string Family { get; set; }
    public string Type { get; set; }
    public bool IsAvailableLeftHanded { get; set; }
    public bool IsAvailableRightHanded { get; set; }
    public double? StatedLoft { get; set; }
    public int? YearManufactured { get; set; }
    /// <summary>
    /// The handicap range and direction tendency types come from the ClubRecommendationAlgorithm
    /// namespace imported above.
    /// </summary>
    public IEnumerable<HandicapRange> HandicapRanges { get; set; }
    public IEnumerable<DirectionTendency> DirectionTendencies { get; set; }
}
