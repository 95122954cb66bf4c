/*
 * Shows and hides the add-device popup; Setup hands it the no-license actions.
 */
namespace Zenlanix.Components.Popups
{
    public interface IAddDeviceActions
    {
        void ShowPopup();
        void HidePopup();
        void Setup(INoLicenseActions noLicenseActions);
    }
}
