/*
 * Captures a flight-view image of a single shot group for a report. Both capture paths cast the
 * data source to ShotGroupDataSource and wrap its one group in a comparison set. They hand that
 * set, with the Jpeg type, to the screenshot controller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "ShotGroupFlightViewModule-", menuName = "Zenlanix/Reports/Modules/ShotGroupFlightViewModule")]
    public class ShotGroupFlightViewModule : ConfiguredViewImageModule
    {
        protected override async Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource)
        {
            var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
            var shotGroup = shotGroupDataSource.ShotGroup;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroup);
            return await moduleDataSource.ScreenshotViewController.TakeFlightViewScreenshotAsync(shotGroupsForComparison,GetImageType());
        }
        
        protected override byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource)
        {
            var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
            var shotGroup = shotGroupDataSource.ShotGroup;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroup);
            return moduleDataSource.ScreenshotViewController.TakeFlightViewScreenshot(shotGroupsForComparison,GetImageType());
        }
        
        /// <summary>
        /// Wraps the one group in a new one-element list, so ShotCount is just that group's shot
        /// count: 7 shots give 7. A null group throws when Shots is read. No shot is left selected.
        /// </summary>
        private ShotGroupsForComparison CreateShotGroupsForComparison(ShotGroup shotGroup)
        {
            var shotGroupsForComparison = new ShotGroupsForComparison();
            shotGroupsForComparison.ShotGroups = new List<ShotGroup>(); 
            shotGroupsForComparison.ShotGroups.Add(shotGroup);
            shotGroupsForComparison.ShotCount = shotGroup.Shots.Count;
            shotGroupsForComparison.SelectedShot.Shot = null;

            return shotGroupsForComparison;
        }
    }
}
