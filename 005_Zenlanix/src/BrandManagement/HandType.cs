/*
 * Lists handedness options for brand items: right, left, or universal.
 */
namespace BrandManagement
{
    public enum HandType
    {
        Right,
        Left,
        Universal
    }
}
