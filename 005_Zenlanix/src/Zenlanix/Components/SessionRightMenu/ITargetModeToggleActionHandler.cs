/*
 * Single callback for the target-mode toggle's edit action.
 */
namespace Zenlanix.Components.SessionRightMenu
{
    public interface ITargetModeToggleActionHandler
    {
        void OnEditSelected();
    }
}
