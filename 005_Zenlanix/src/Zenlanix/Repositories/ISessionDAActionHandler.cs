/*
 * Commands that change session data: enable, activate or delete shots and shot groups, and add
 * shot groups or whole sessions to comparison.
 */
using SelmeDex;

namespace Zenlanix.Repositories
{
	public interface ISessionDAActionHandler
	{
		void SetShotEnabled(PerformanceShot shot, bool isEnabled);
		void SetActiveShot(PerformanceShot shot);
		void SetActiveShotGroup(ShotGroup shotGroup);
		void DeleteActiveShotGroup(ShotGroup shotGroup);
		void DeleteShot(PerformanceShot shot);
		void EnableShotGroupForComparison(ShotGroup shotGroup, bool isEnabled);
		void EnableSessionForComparison(PerformanceSession session, bool isEnabled);
	}
}
