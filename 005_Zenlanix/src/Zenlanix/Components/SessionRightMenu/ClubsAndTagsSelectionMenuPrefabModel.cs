/*
 * Prefab model that loads the clubs-and-tags selection menu without adding it to the view stack.
 */
namespace Zenlanix.Components.SessionRightMenu
{
    public class ClubsAndTagsSelectionMenuPrefabModel : PrefabModelBase
    {
        public ClubsAndTagsSelectionMenuPrefabModel()
        {
            Prefab = "Sessions/ClubsAndTagsSelectionMenu";
            AddToViewStack = false;
        }
    }
}
