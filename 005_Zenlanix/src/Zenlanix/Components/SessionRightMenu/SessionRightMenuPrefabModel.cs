/*
 * Describes the right-side session menu prefab by its resource path and keeps it off the view
 * stack.
 */
namespace Zenlanix.Components.SessionRightMenu
{
    public class SessionRightMenuPrefabModel : PrefabModelBase
    {
        public SessionRightMenuPrefabModel()
        {
            Prefab = "Sessions/RightSideMenu";
            AddToViewStack = false;
        }
    }
}
