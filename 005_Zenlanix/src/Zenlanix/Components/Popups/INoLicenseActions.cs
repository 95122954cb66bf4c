/*
 * Minimal show and hide contract for the no-license popup.
 */
namespace Zenlanix.Components.Popups
{
    public interface INoLicenseActions
    {
        void ShowPopup();
        void HidePopup();
    }
}
