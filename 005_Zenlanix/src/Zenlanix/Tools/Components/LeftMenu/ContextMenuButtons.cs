/*
 * Four context menu buttons; ContextMenuChoices puts None first, then one choice per button in the
 * same order.
 */
namespace Zenlanix.Tools.Components.LeftMenu
{
    public enum ContextMenuButtons
    {
        Club, Tags, Normalize, Delete
    }

    public enum ContextMenuChoices
    {
        None, ChangeClubs, ManageTags, ApplyNormalization, Delete
    }
}
