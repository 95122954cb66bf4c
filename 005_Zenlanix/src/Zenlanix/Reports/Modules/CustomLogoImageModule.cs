/*
 * Supplies the branding logo for a report. On each stream request it reads the saved settings and
 * uses the custom branding bytes when present, otherwise a logo bundled under Resources. It then
 * encodes the chosen sprite in the configured image type.
 */
using System.IO;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Saving;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
	[CreateAssetMenu(fileName = "CustomLogoImageModule-", menuName = "Zenlanix/Reports/Modules/CustomLogoImageModule")]
	public class CustomLogoImageModule : SerializedImageModule
	{
		[SerializeField] private Sprite _sprite;
		[SerializeField] private ImageType _imageType;
	
		protected override Stream GetImageStream(ModuleDataSource moduleDataSource)
		{
			// The saved model must be a SettingsDataModel. Otherwise the as-cast gives null and
			// PopulateLogo throws.
			var dataModel = ServiceLocator.Instance.SaveLibrary
				.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
			PopulateLogo(dataModel);
			return _sprite.texture.GetMemoryStream(_imageType);
		}

		protected override ImageType GetImageType()
		{
			return _imageType;
		}

		/// <summary>
		/// Overwrites the serialized _sprite on every call, so any inspector-set sprite is
		/// replaced. A null or empty branding array falls back to the bundled logo.
		/// </summary>
		private void PopulateLogo(SettingsDataModel dataModel)
		{
			if (dataModel.imageBranding != null && dataModel.imageBranding.Length > 0)
			{
				_sprite = Utils.TextureUtils.GetSpriteWithArray(dataModel.imageBranding, Vector2.one);
			}
			else
			{
                _sprite = Resources.Load <Sprite>("Textures/Logos/FSXHawkLogo");
			}	
		}
	}
}
