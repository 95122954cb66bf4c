/*
 * Abstract base that gives every image model the same image path property.
 */
namespace SytaTra.Models.ClubRecommendation;

public abstract class ImageModelBase
{
    public string ImagePath { get; set; }
}
