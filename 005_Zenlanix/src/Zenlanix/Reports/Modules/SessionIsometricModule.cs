/*
 * Captures an isometric-view image of every shot group in a session, using the view type set in
 * the inspector. Both capture paths cast the data source to SessionDataSource and build a
 * comparison set holding all its groups, their total shot count and no selected shot. They pass
 * that set, the Jpeg type and the view type to the screenshot controller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;
using Zenlanix.CameraManagment;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "SessionIsometricModule-", menuName = "Zenlanix/Reports/Modules/SessionIsometricModule")]
    public class SessionIsometricModule : ConfiguredViewImageModule
    {
        /// <summary>
        /// Selects which isometric view the capture uses. It is passed unchanged to both capture
        /// calls.
        /// </summary>
        [SerializeField] private IsometricViewType _isometricViewType;

        protected override async Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource)
        {
            var sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
            var shotGroups = sessionDataSource.ShotGroups;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroups);
            return await moduleDataSource.ScreenshotViewController.TakeIsometricViewScreenshotAsync(shotGroupsForComparison,GetImageType(),_isometricViewType);
        }
        
        protected override byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource)
        {
            var sessionDataSource = SessionDataSource.TryCast(moduleDataSource);
            var shotGroups = sessionDataSource.ShotGroups;
            var shotGroupsForComparison = CreateShotGroupsForComparison(shotGroups);
            return moduleDataSource.ScreenshotViewController.TakeIsometricViewScreenshot(shotGroupsForComparison,GetImageType(),_isometricViewType);
        }
        
        /// <summary>
        /// Reuses the session's list itself, so ShotCount counts every shot in every group: three
        /// groups of 4, 6 and 2 give 12. A session with no groups gives 0. The selected shot is
        /// cleared.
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
