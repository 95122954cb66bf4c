/*
 * Selection menu tabs, numbered Clubs 0, Tags 1 and Balls 2.
 */
namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public enum TabsType
    {
        Clubs,
        Tags,
        Balls
    }
}
