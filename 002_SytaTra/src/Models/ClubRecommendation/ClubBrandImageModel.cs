/*
 * An image path inherited from ImageModelBase, tagged with a brand image type.
 */
namespace SytaTra.Models.ClubRecommendation;

public class ClubBrandImageModel : ImageModelBase
{
    public ClubBrandImageType ImageType { get; set; }
}
