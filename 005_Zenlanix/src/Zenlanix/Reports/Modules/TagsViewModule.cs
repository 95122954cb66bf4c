/*
 * Captures a tags-view image of one shot group for a report. Both paths cast the data source to
 * ShotGroupDataSource and pass its group directly to the screenshot controller with the Jpeg type,
 * without building a comparison set. One path awaits the async capture and the other returns the
 * bytes directly.
 */
using System.Threading.Tasks;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(fileName = "TagsViewModule-", menuName = "Zenlanix/Reports/Modules/TagsViewModule")]
    public class TagsViewModule : ConfiguredViewImageModule
    {
        protected override async Task<byte[]> GetScreenshotBytesAsync(ModuleDataSource moduleDataSource)
        {
            var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
            var shotGroup = shotGroupDataSource.ShotGroup;
            
            return await moduleDataSource.ScreenshotViewController.TakeTagsViewScreenshotAsync(shotGroup,GetImageType());
        }
        
        protected override byte[] GetScreenshotBytes(ModuleDataSource moduleDataSource)
		{
            var shotGroupDataSource = ShotGroupDataSource.TryCast(moduleDataSource);
            var shotGroup = shotGroupDataSource.ShotGroup;
            
			return moduleDataSource.ScreenshotViewController.TakeTagsViewScreenshot(shotGroup,GetImageType());
		}
	}
}
