// The rest of LeftMenuDataAggregator, the handler that InjectionCoordinator calls once the FSXPro initializer is bound (LeftMenuDataAggregator.Inject); it keeps the initializer, reads the settings and follows the brand image.
using FSXPro;
using Zenlanix.EventSystem;
using Zenlanix.Saving;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public partial class LeftMenuDataAggregator
    {
        /// <summary>
        /// The logo is resolved from the saved settings at once, then follows every brand image
        /// import.
        /// </summary>
        private void Injection(FSXProInitializer initializer)
        {
            _initializer = initializer;
            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;

            EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent += OnCustomBrandImageSet;
            ResolveLogo();
        }
    }
}
