/*
 * Whether a session view shows nothing, live data or historical data.
 */
namespace Zenlanix.Repositories
{
	public enum SessionViewType
	{
		None, Live, Historical
	}
}
