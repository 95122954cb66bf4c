/*
 * A single command that turns compare mode on or off.
 */
namespace Zenlanix.Repositories
{
	public interface ISessionDACompareActionHandler
	{
		void SetCompareModeState(bool state);
	}
}
