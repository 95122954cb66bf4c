/*
 * Describes a clubhead with optional handedness flags, loft and year, plus lists of target
 * handicap ranges and direction tendencies.
 */
using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation;

public sealed class Clubhead
{
    public string Id { get; set; }
    public string SKU { get; set; }
    public int? YearManufactured { get; set; }
    public string Brand { get; set; }
    public string Model { get; set; }
    public string ClubFamily { get; set; }
    public string ClubType { get; set; }
    public bool? IsAvailableLeftHanded { get; set; }
    public bool? IsAvailableRightHanded { get; set; }
    public double? StatedLoft { get; set; }

    /// <summary>
    /// Both lists are get-only and start empty, so callers add entries in place instead of
    /// assigning new lists.
    /// </summary>
    public List<ClubRecommendationAlgorithm.HandicapRange> TargetHandicapRangeList { get; } = [];
    public List<ClubRecommendationAlgorithm.DirectionTendency> DirectionTendencyList { get; } = [];
}
