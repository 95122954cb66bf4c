/*
 * A single command that hands over the current set of shot groups for comparison.
 */
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;

namespace Zenlanix.Repositories
{
	public interface ISessionDAComparisonActionHandler
	{
		void SetCurrentShotGroupsForComparisionData(ShotGroupsForComparison shotGroupsForComparison);
	}
}
