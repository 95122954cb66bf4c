/*
 * Main menu control: show, hide, add or remove the SFE entry, and refresh its text.
 */
namespace Zenlanix.Components.Popups
{
    public interface IMainMenuController
    {
        void ShowMainMenu();
        void HideMainMenu();
        void AddSfeToMainMenu();
        void RemoveSfe();
        void UpdateMenuText();      
    }
}
