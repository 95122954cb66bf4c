/*
 * Captures a club-view summary image of a session's shot groups for a report, using the club-view
 * details set in the inspector. Both paths need a SessionDataSource and mark it as used for club
 * data before the capture. One path awaits the controller's async capture and the other calls it
 * directly.
 */
using System.Threading.Tasks;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Screenshots;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "ClubViewSummaryModule-", menuName = "Zenlanix/Reports/Modules/ClubViewSummaryModule")]
    public class ClubViewSummaryModule : ConfiguredViewImageModule
    {
        [SerializeField]
        private ScreenshotViewController.ClubViewDetails _clubViewDetails;
        
        protected override async Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource)
        {
            var screenshotViewController = moduleDataSource.ScreenshotViewController;

            // The as-cast yields null for any other data source type, and the next line then
            // throws. The flag stays set on the shared data source after this call.
            var sessionDataSource = moduleDataSource as SessionDataSource;
            sessionDataSource.IsUsedForClubData = true;
            
            return await screenshotViewController.TakeClubViewSummaryScreenshotAsync(sessionDataSource.ShotGroups, GetImageType(), _clubViewDetails);
        }

        protected override byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource)
        {
            var screenshotViewController = moduleDataSource.ScreenshotViewController;
            
            var sessionDataSource = moduleDataSource as SessionDataSource;
            sessionDataSource.IsUsedForClubData = true;
            
            return screenshotViewController.TakeClubViewSummaryScreenshot(sessionDataSource.ShotGroups, GetImageType(),_clubViewDetails);
        }
    }
}
