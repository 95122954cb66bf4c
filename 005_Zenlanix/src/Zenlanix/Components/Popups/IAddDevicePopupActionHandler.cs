// The handler role of the add device popup's coordinator (AddDevicePopupCoordinator implements it); its view is handed the coordinator as IAddDeviceActions.
namespace Zenlanix.Components.Popups
{
    public interface IAddDevicePopupActionHandler
    {
    }
}
