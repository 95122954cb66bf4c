// The clubs and tags menu that a shot node opens (ShotNodeComponent); sent as the menu index, and a shot is edited on the clubs tab.
using Zenlanix.Components.ClubsAndTagsSelectionMenu;

namespace Zenlanix.PathTree.ViewModel
{
    public enum MenuType
    {
        editShot = (int)TabsType.Clubs
    }
}
