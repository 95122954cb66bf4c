/*
 * Light is 0 and Dark is 1; ColorThemeEnum reuses these values.
 */
namespace Zenlanix.Global.Settings
{
    public enum ColorMode
    {
        Light = 0,
        Dark = 1
    }
}
