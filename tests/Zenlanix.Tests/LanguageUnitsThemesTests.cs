using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenject;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Licensing;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class LanguageUnitsThemesTests
    {
        private readonly AppScene _app;

        public LanguageUnitsThemesTests(AppScene app) { _app = app; }

        [Fact]
        public void Each_offered_language_is_taken_and_the_saved_one_is_where_the_next_start_begins()
        {
            _app.Main(() =>
            {
                var model = ServiceLocator.Instance.LangugageDataModel;
                try
                {
                    foreach (var language in new[] { "Chinese", "French", "German", "Japanese", "Korean", "English", "Spanish" })
                    {
                        model.SetLanguage(language);
                        Assert.Equal(language, LanguageProcessor.CurrentLanguage);
                        // No invented translations: a key without text shows as itself.
                        Assert.Equal(LanguageKeyConstants.SETTINGS, LanguageProcessor.GetString(LanguageKeyConstants.SETTINGS));
                    }
                    var config = Path.Combine(Directory.GetParent(Application.dataPath).FullName, "Config");
                    Assert.Equal("Spanish", (string)SimpleJSON.JSON.Parse(File.ReadAllText(config))["settings"]["language"]);

                    // A restart: the statics as a new process has them, then the start's language binding.
                    foreach (var (type, field, value) in new[] { (typeof(ZenlanixConfigDataModel), "_zenlanixConfig", (object)null),
                                 (typeof(ZenlanixConfigDataModel), "_currentLanguage", "English"), (typeof(LanguageProcessor), "currentLanguage", null) })
                        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
                    var container = new DiContainer();
                    var installer = new GameObject("GlobalInstaller").AddComponent<Zenject.Installers.GlobalInstaller>();
                    typeof(MonoInstaller).GetProperty("Container", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(installer, container);
                    installer.InstallBindings();
                    Assert.Equal("Spanish", container.Resolve<LanguageDataModel>().SelectedLanguage);
                    Object.Destroy(installer.gameObject);
                }
                finally
                {
                    model.SetLanguage("English");
                }
            });
        }

        [Fact]
        public void A_language_the_table_lacks_is_refused_and_keys_show_as_themselves()
        {
            _app.Main(() =>
            {
                ServiceLocator.Instance.LangugageDataModel.SetLanguage("Klingon");
                try
                {
                    Assert.Equal("English", ZenlanixConfigDataModel.GetLanguage());
                    Assert.Equal("Settings", LanguageProcessor.GetString("Settings"));
                }
                finally
                {
                    ServiceLocator.Instance.LangugageDataModel.SetLanguage("English");
                }
            });
        }
    }
}
