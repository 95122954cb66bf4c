/*
 * Shaft details with the club brand and the shaft brand kept apart, weight in grams, material and
 * flex.
 */
using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation;

public sealed class Shaft
{
    public string Id { get; set; }
    public string SKU { get; set; }
    public string ClubBrand { get; set; }
    public string Brand { get; set; }
    public string Model { get; set; }
    public double? StatedWeight_g { get; set; }
    public string Material { get; set; }
    public ShaftFlex Flex { get; set; }

    /// <summary>
    /// Kickpoint and torque are get-only lists that start empty, so callers fill them in place.
    /// </summary>
    public List<Kickpoint> Kickpoint { get; } = [];
    public List<Torque> Torque { get; } = [];
}
