/*
 * One command applying a comparison set to SFE compare mode; includeMode defaults to true.
 */
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;

namespace Zenlanix.Repositories
{
	public interface ISfeActionHandler
	{
		void SetSfeCompareMode(ShotGroupsForComparison shotGroupsForComparison, bool includeMode = true);
	}
}
