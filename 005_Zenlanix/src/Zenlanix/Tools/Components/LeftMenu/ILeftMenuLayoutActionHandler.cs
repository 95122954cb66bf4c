/*
 * Hides the left side, or shows it at a given x position.
 */
namespace Zenlanix.Tools.Components.LeftMenu
{
    public interface ILeftMenuLayoutActionHandler
    {
        void HideLeftSide();
        void ShowLeftSide(float xPosition);
    }
}
