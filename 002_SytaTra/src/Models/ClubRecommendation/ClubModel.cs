/*
 * Full description of one club, exposing a SKU and a tracking id through its two interfaces, with
 * both a string reference id and a numeric id, nested brand, head, shaft and grip models, and club
 * images.
 */
using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation;

public class ClubModel : IHasSku, IHasTrackingId
{
    public string ClubReferenceId { get; set; }
    public long ClubId { get; set; }
    public string TrackingId { get; set; }
    public int? YearManufactured { get; set; }
    public string Sku { get; set; }
    public ClubBrandModel Brand { get; set; }
    public ClubClass Class { get; set; }
    public ClubHeadModel Head { get; set; }
    public ClubShaftModel Shaft { get; set; }
    public ClubGripModel Grip { get; set; }
    public IEnumerable<ClubImageModel> Images { get; set; }
}
