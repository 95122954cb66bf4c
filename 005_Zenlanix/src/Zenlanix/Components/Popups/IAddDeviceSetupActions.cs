/*
 * Same show and hide shape, but Setup takes an IAddDeviceActions instance.
 */
namespace Zenlanix.Components.Popups
{
    public interface IAddDeviceSetupActions
    {
        void ShowPopup();
        void HidePopup();

        void Setup(IAddDeviceActions addDeviceActions);
    }
}
