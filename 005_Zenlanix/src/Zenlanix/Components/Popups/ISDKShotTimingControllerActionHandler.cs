/*
 * Handles close and copy; copy receives the string value to copy.
 */
namespace Zenlanix.Components.Popups
{
    public interface ISDKShotTimingControllerActionHandler
    {
        void OnCloseSelected();
        void OnCopySelected(string value);
    }
}
