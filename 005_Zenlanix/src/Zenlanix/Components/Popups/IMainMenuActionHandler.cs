// The handler that the main menu view controller is given by its coordinator (MainMenuCoordinator implements it, MainMenuController.SetActionHandler keeps it).
namespace Zenlanix.Components.Popups
{
    /// <summary>
    /// What the main menu reports its actions to.
    /// </summary>
    public interface IMainMenuActionHandler
    {
    }
}
