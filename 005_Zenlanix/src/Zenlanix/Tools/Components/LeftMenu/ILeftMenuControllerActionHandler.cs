/*
 * Handlers for left menu input: opening and closing, and handedness chosen from the app or from
 * the device. Others handle club, ball and average selection, and context and tags menu events.
 * OnContextMenuClosed receives the ContextMenuChoices value that was picked.
 */
using PRIBEVIO;
using Zenlanix.Components.LeftMenu.ShotGroups.Models;

namespace Zenlanix.Tools.Components.LeftMenu
{
	public interface ILeftMenuControllerActionHandler
	{
		void OnOpenSelected();
		void OnCloseSelected();
		void OnHandednessFromAppSelected(StatusData.ShotDirection direction);
		void OnHandednessFromDeviceSelected(StatusData.ShotDirection direction);

		void OnClubSelected();
		void OnBallSelected();
		void OnAvgSelected();

		void OnContextMenuSelected(ContextMenuClickModel model);
		void OnContextMenuClosed(ContextMenuChoices choice);
		void OnTagsMenuSelected(TagMenuShowModel model);
	}
}
