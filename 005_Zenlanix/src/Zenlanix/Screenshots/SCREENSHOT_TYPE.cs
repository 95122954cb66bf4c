/*
 * Whether a screenshot has an image and text, an image only, or text only.
 */
namespace Zenlanix.Screenshots
{
    public enum SCREENSHOT_TYPE
    {
        IMAGE_AND_TEXT,
        IMAGE_ONLY,
        TEXT_ONLY
    }
}
