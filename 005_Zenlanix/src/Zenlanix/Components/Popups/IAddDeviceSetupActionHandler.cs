// The handler that the add device setup view controller is given by its coordinator (AddDeviceSetupCoordinator implements it, AddDeviceSetupController.SetActionHandler keeps it).
namespace Zenlanix.Components.Popups
{
    /// <summary>
    /// What the add device setup view reports its actions to.
    /// </summary>
    public interface IAddDeviceSetupActionHandler
    {
    }
}
