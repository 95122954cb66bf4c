/*
 * Maps a menu button type to its right-menu event model.
 */
namespace Zenlanix.Components.SessionRightMenu
{
    public interface IRightMenuButtonBaseDataSource
    {
        RightMenuEventModel GetModelForButtonType(MenuButtonType buttonType);
    }
}
