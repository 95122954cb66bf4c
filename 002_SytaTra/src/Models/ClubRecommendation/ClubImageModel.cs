namespace SytaTra.Models.ClubRecommendation;

/// <summary>
/// Club image tagged with its image type.
/// </summary>
public class ClubImageModel : ImageModelBase
{
    public ClubImageType ImageType { get; set; }
}
