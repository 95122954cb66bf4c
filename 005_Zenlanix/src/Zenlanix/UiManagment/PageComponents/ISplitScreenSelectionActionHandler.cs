/*
 * One callback reporting which menu button type was picked for split screen.
 */
using Zenlanix.Components.SessionRightMenu;

namespace Zenlanix.UiManagment.PageComponents
{
	public interface ISplitScreenSelectionActionHandler
	{
		void OnSelectionMade(MenuButtonType buttonType);
	}
}
