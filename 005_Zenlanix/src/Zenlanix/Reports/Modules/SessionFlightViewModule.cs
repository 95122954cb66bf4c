/*
 * Captures a flight-view image of every shot group in a session for a report. Both capture paths
 * cast the data source to SessionDataSource and wrap its shot groups in a ShotGroupsForComparison
 * with a total shot count and no selected shot. They pass that, with the Jpeg image type, to the
 * screenshot controller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "SessionFlightViewModule-", menuName = "Zenlanix/Reports/Modules/SessionFlightViewModule")]
    public class SessionFlightViewModule : ConfiguredViewImageModule
    {
        protected override async Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource)
        {
            var sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
            var shotGroups = sessionDataSource.ShotGroups;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroups);
            return await moduleDataSource.ScreenshotViewController.TakeFlightViewScreenshotAsync(shotGroupsForComparison,GetImageType());
        }
        
        protected override byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource)
        {
            var sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
            var shotGroups = sessionDataSource.ShotGroups;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroups);
            return moduleDataSource.ScreenshotViewController.TakeFlightViewScreenshot(shotGroupsForComparison,GetImageType());
        }
        
        /// <summary>
        /// The comparison holds the session's own list, not a new one, so changes made through it
        /// reach the data source. ShotCount sums the groups' shots: groups of 5 and 3 give 8, and
        /// an empty list gives 0. Setting SelectedShot.Shot to null leaves no shot selected.
        /// </summary>
        private ShotGroupsForComparison CreateShotGroupsForComparison(List<ShotGroup> shotGroups)
        {
            var shotGroupsForComparison = new ShotGroupsForComparison();
            shotGroupsForComparison.ShotGroups = shotGroups; 
            shotGroupsForComparison.ShotCount = 0;
            foreach (var shotGroup in shotGroups)
            {
                shotGroupsForComparison.ShotCount += shotGroup.Shots.Count;
            }
            shotGroupsForComparison.SelectedShot.Shot = null;

            return shotGroupsForComparison;
        }
    }
}
