/*
 * Supplies a fixed, inspector-assigned sprite as a report image, encoded in the configured image
 * type. GetImageType returns that same type, so the stream and the PDF decoding agree.
 */
using System.IO;
using Zenlanix.Reports.Modules.DataSources;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
	[CreateAssetMenu(fileName = "CustomImageModule-", menuName = "Zenlanix/Reports/Modules/CustomImageModule")]
	public class CustomImageModule : SerializedImageModule
	{
		[SerializeField] private Sprite sprite;
		[SerializeField] private ImageType imageType;

		protected override Stream GetImageStream(ModuleDataSource moduleDataSource)
		{
			return sprite.texture.GetMemoryStream(imageType);
		}

		protected override ImageType GetImageType()
		{
			return this.imageType;
		}
	}
}
