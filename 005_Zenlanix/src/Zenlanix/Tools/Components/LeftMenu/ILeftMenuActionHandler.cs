/*
 * One command that gets and sets the active shot, given whether target mode is showing.
 */
namespace Zenlanix.Tools.Components.LeftMenu
{
	public interface ILeftMenuActionHandler
	{
		void GetAndSetActiveShotInternal(bool isShowingTargetMode);
	}
}
