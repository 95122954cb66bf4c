/*
 * A shot row's actions go to the handler (enable, activate, delete, edit, update data), and the
 * data source supplies the row's view model.
 */
using Zenlanix.Tools.ShotTree.Models;

namespace Zenlanix.Components.LeftMenu.ShotGroups
{
    public interface IShotControllerActionHandler
    {
        void SetShotEnabled(PerformanceShot shot);
        void SetActiveShot(PerformanceShot shot);
        void DeleteShot(PerformanceShot shot);
        void EditShot(PerformanceShot shot);
        void UpdateShotData(PerformanceShot shot);
    }

    public interface IShotControllerDataSource
    {
        ShotViewModel GetShotViewModel(PerformanceShot shot);
    }
}
