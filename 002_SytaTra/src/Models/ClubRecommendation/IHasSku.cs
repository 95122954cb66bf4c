/*
 * Lets models that have a settable Sku string be handled through one type.
 */
namespace SytaTra.Models.ClubRecommendation
{
    public interface IHasSku
    {
        string Sku { get; set; }
    }
}
