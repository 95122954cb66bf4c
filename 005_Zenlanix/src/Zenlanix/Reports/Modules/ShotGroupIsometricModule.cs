/*
 * Captures an isometric-view image of a single shot group, using the view type set in the
 * inspector. Both capture paths cast the data source to ShotGroupDataSource and wrap its group in
 * a one-element comparison set. They pass that set, the Jpeg type and the view type to the
 * screenshot controller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;
using Zenlanix.CameraManagment;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "ShotGroupIsometricModule-", menuName = "Zenlanix/Reports/Modules/ShotGroupIsometricModule")]
    public class ShotGroupIsometricModule : ConfiguredViewImageModule
    {
        /// <summary>
        /// Selects which isometric view the capture uses. It is forwarded unchanged to both capture
        /// calls.
        /// </summary>
        [SerializeField] private IsometricViewType _isometricViewType;
        protected override async Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource)
        {
            var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
            var shotGroup = shotGroupDataSource.ShotGroup;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroup);
            
            return await moduleDataSource.ScreenshotViewController.TakeIsometricViewScreenshotAsync(shotGroupsForComparison,GetImageType(),_isometricViewType);
        }
        
        protected override byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource)
        {
            var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
            var shotGroup = shotGroupDataSource.ShotGroup;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroup);
            
            return moduleDataSource.ScreenshotViewController.TakeIsometricViewScreenshot(shotGroupsForComparison,GetImageType(),_isometricViewType);
        }
        
        /// <summary>
        /// Builds a new one-element list around the group, so the data source's own group
        /// collection is not touched. ShotCount equals that group's shot count, for example 9. The
        /// selected shot is cleared.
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
