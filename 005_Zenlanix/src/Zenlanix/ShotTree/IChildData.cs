/*
 * Child data that can return the group data it belongs to.
 */
namespace Zenlanix.ShotTree
{
	public interface IChildData
	{
		IGroupData<IChildData> GetParent();
	}
}
