/*
 * Callbacks for a navigator item being toggled, with its new state, or being edited.
 */
namespace Zenlanix.ShotTree
{
    public interface INavigatorItemActions
    {
        void OnItemToggled(IItem item, bool isEnabled);
        void OnItemEditPressed(IItem item);
    }
}
