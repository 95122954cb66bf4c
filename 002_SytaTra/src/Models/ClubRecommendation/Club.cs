/*
 * Holds one club's id, SKU, year and brand, with its class and its grip, clubhead and shaft as
 * nested objects.
 */
namespace SytaTra.Models.ClubRecommendation;

public sealed class Club
{
    public string Id { get; set; }
    public string SKU { get; set; }
    public int? YearManufactured { get; set; }
    public string Brand { get; set; }
    public ClubClass ClubClass { get; set; }
    public Grip Grip { get; set; }
    public Clubhead Clubhead { get; set; }
    public Shaft Shaft { get; set; }
}
