/*
 * A club brand's name together with its collection of brand images.
 */
using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation;

public class ClubBrandModel
{
    public string Name { get; set; }
    public IEnumerable<ClubBrandImageModel> Images { get; set; }
}
