/*
 * Produces a screenshot of the configured club view details for one shot group, in an async form
 * and a blocking form that take the same steps. Each marks the data source as used for club data,
 * then asks the data source's screenshot controller for the image bytes in this module's image
 * type.
 */
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Screenshots;
using System.Threading.Tasks;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "ClubViewDetailsModule-", menuName = "Zenlanix/Reports/Modules/ClubViewDetailsModule")]
    public class ClubViewDetailsModule : ConfiguredViewImageModule
    {
        [SerializeField] private ScreenshotViewController.ClubViewDetails _clubViewDetails;

        protected override async Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource)
        {
            var screenshotController = moduleDataSource.ScreenshotViewController;
            var shotGroupDataSource = moduleDataSource as ShotGroupDataSource;
            // Set before the screenshot call, so the flag is already on the data source during the
            // capture; the data source is cast with as to ShotGroupDataSource.
            shotGroupDataSource.IsUsedForClubData = true;

            return await screenshotController.TakeClubViewDetailsScreenshotAsync(GetImageType(), shotGroupDataSource.ShotGroup, _clubViewDetails);
        }

        protected override byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource)
        {
            var screenshotController = moduleDataSource.ScreenshotViewController;
            var shotGroupDataSource = moduleDataSource as ShotGroupDataSource;
            shotGroupDataSource.IsUsedForClubData = true;

            return screenshotController.TakeClubViewDetailsScreenshot(GetImageType(), shotGroupDataSource.ShotGroup, _clubViewDetails);
        }
    }
}
