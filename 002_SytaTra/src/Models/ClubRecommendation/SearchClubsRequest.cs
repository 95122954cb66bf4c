/*
 * Search criteria for clubs, grouped into club, head and shaft fields; every property is nullable,
 * so any criterion can be left unset.
 */
namespace SytaTra.Models.ClubRecommendation;

public class SearchClubsRequest
{
    /// <summary>
    /// The Club, Head and Shaft prefixes follow the nested parts of ClubModel.
    /// </summary>
    public string ClubBrand { get; set; }
    public int? ClubYearManufactured { get; set; }
    public ClubClass? ClubClass { get; set; }
    public string HeadBrand { get; set; }
    public string HeadModel { get; set; }
    public int? HeadYearManufactured { get; set; }
    public string HeadFamily { get; set; }
    public string HeadType { get; set; }
    public bool? IsAvailableLeftHanded { get; set; }
    public bool? IsAvailableRightHanded { get; set; }
    public double? StatedLoft { get; set; }
    public string ShaftBrand { get; set; }
    public string ShaftModel { get; set; }
    public double? ShaftStatedWeightGrams { get; set; }
    public ShaftFlex? ShaftFlex { get; set; }
}
