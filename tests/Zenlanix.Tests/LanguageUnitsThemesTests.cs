/*
 * Checks the settings the app keeps across its pages: language, distance and speed units with
 * polarity, the colour theme, and how single colour components take theme or local colours. Each
 * test runs inside _app.Main and restores what it changed in a finally block, so later tests in
 * the shared collection start from English, imperial units and the default theme. Many steps reach
 * private fields through reflection or SessionWithShots.Field, because the pages expose no other
 * way to drive them. The language test also simulates a restart: it resets static caches, runs the
 * global installer on a fresh container and reads the saved language back from the Config file.
 */
using System;
using System.IO;
using System.Reflection;
using UniRx;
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
                var languages = UnityEngine.Object.FindObjectOfType<LanguageController>(true).transform;
                // The private _centerCardTitle label is read by reflection from the
                // MainMenuController that FindObjectOfType returns; without the includeInactive
                // flag, only an active one is found.
                var menuTitle = (UnityEngine.UIElements.Label)typeof(Zenlanix.Components.Popups.MainMenuController).GetField("_centerCardTitle", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.MainMenuController>());
                try
                {
                    // Spanish comes last, so the Config file checked after the loop must hold
                    // Spanish; every other language in the list is also taken on the way.
                    foreach (var language in new[] { "Chinese", "French", "German", "Japanese", "Korean", "English", "Spanish" })
                    {
                        // The settings page's button for the language; the main menu takes its texts again in it.
                        languages.Find(language).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                        // Right after the click the title is expected to be blank, then filled
                        // again within 30 frames, so the menu's texts reload across frames rather
                        // than in the click itself.
                        Assert.Equal("", menuTitle.text);
                        AppScene.Frames(30);
                        Assert.NotEqual("", menuTitle.text);
                        Assert.Equal(language, LanguageProcessor.CurrentLanguage);
                        // No invented translations: a key without text shows as itself.
                        Assert.Equal(LanguageKeyConstants.SETTINGS, LanguageProcessor.GetString(LanguageKeyConstants.SETTINGS));
                    }
                    // The Config file sits in the parent folder of Application.dataPath, with no
                    // extension, and is read as JSON under settings.language.
                    var config = Path.Combine(Directory.GetParent(Application.dataPath).FullName, "Config");
                    Assert.Equal("Spanish", (string)SimpleJSON.JSON.Parse(File.ReadAllText(config))["settings"]["language"]);

                    // A restart: the statics as a new process has them, then the start's language binding.
                    foreach (var (type, field, value) in new[] { (typeof(ZenlanixConfigDataModel), "_zenlanixConfig", (object)null),
                                 (typeof(ZenlanixConfigDataModel), "_currentLanguage", "English"), (typeof(LanguageProcessor), "currentLanguage", null) })
                        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
                    // With the static caches reset just above, a language found here can only have
                    // come from the saved Config file; otherwise SelectedLanguage would hold the
                    // reset's English.
                    var container = new DiContainer();
                    var installer = new GameObject("GlobalInstaller").AddComponent<Zenject.Installers.GlobalInstaller>();
                    // MonoInstaller's Container property is non-public and is normally filled by
                    // injection; it is set by reflection here because nothing injects this
                    // installer.
                    typeof(MonoInstaller).GetProperty("Container", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(installer, container);
                    installer.InstallBindings();
                    Assert.Equal("Spanish", container.Resolve<LanguageDataModel>().SelectedLanguage);
                    // Destroy is deferred to the end of the frame, which is enough here because
                    // the installer is not used again.
                    UnityEngine.Object.Destroy(installer.gameObject);
                }
                finally
                {
                    // English is put back whatever failed, so later tests start from it.
                    model.SetLanguage("English");
                }
            });
        }

        [Fact]
        public void A_language_the_table_lacks_is_refused_and_keys_show_as_themselves()
        {
            _app.Main(() =>
            {
                // "Klingon" is not in the language table, so the saved language must stay English
                // and keys fall back to themselves.
                ServiceLocator.Instance.LangugageDataModel.SetLanguage("Klingon");
                try
                {
                    Assert.Equal("English", ZenlanixConfigDataModel.GetLanguage());
                    Assert.Equal("Settings", LanguageProcessor.GetString("Settings"));
                }
                finally
                {
                    // The model acts only on a change of the table's language: back to English by way of another.
                    ServiceLocator.Instance.LangugageDataModel.SetLanguage("French");
                    ServiceLocator.Instance.LangugageDataModel.SetLanguage("English");
                }
            });
        }
    
        [Fact]
        public void Metric_units_switch_on_and_back()
        {
            _app.Main(() =>
            {
                var units = ServiceLocator.Instance.UnitDisplaySettings;
                // Starting from UnitSystem.Null means the later Metric check proves that a
                // notification actually arrived.
                var notified = UnitSystem.Null;
                UnitDisplaySettings.UnitChange onChange = system => notified = system;
                units.NotifyUnitSystemChange += onChange;
                try
                {
                    units.SetDistanceUnits(UnitSystem.Metric);
                    units.SetSpeedUnits(UnitSystem.Metric);
                    // notified holds the last value raised, from the speed change.
                    Assert.Equal(UnitSystem.Metric, notified);
                    Assert.True(units.IsDistanceMetric());
                    Assert.Equal("m", units.GetSelectedParamUnitString(ShotParameter.Carry));
                    // The expected speed unit comes from GetSpeedUnitsString, not from a literal,
                    // so the test does not depend on how the KPH label is spelled.
                    Assert.Equal(units.GetSpeedUnitsString(SpeedUnits.KPH), units.GetSelectedParamUnitString(ShotParameter.BallSpeed));
                }
                finally
                {
                    // Restores imperial units and unsubscribes, so the handler does not outlive
                    // this test's local variable.
                    units.SetDistanceUnits(UnitSystem.Imperial);
                    units.SetSpeedUnits(UnitSystem.Imperial);
                    units.NotifyUnitSystemChange -= onChange;
                }
                Assert.Equal("yds", units.GetSelectedParamUnitString(ShotParameter.Carry));
                Assert.Equal(units.GetSpeedUnitsString(SpeedUnits.MPH), units.GetSelectedParamUnitString(ShotParameter.BallSpeed));

                // The units page's polarity toggle (on: left/right) switches the polarity shown, and back.
                var page = UnityEngine.Object.FindObjectOfType<UnitDisplayController>(true);
                var polarity = SessionWithShots.Field<UnityEngine.UI.Toggle>(page, "_togglePolarity");
                // Each Click flips the toggle; two clicks should return to Sign, which assumes the
                // page starts at Sign.
                SessionWithShots.Click(polarity);
                Assert.Equal(Polarity.LR, units.SelectedPolarity);
                SessionWithShots.Click(polarity);
                Assert.Equal(Polarity.Sign, units.SelectedPolarity);
            });
        }

        [Fact]
        public void A_recommendation_tiles_carry_and_ball_speed_show_in_the_units_switched_to()
        {
            _app.Main(() =>
            {
                var units = ServiceLocator.Instance.UnitDisplaySettings;
                var tiles = new GameObject("Recommendation tiles");
                // Builds a tile without its prefab: the private _value, _unit and
                // _recommendationParameter fields are filled by reflection before PopulateTile,
                // and the value text is returned for checking.
                TMPro.TMP_Text Tile(Zenlanix.PerformanceFitting.ClubRecommendationParameters parameter, float value)
                {
                    var tile = new GameObject(parameter.ToString()).AddComponent<Zenlanix.PerformanceFitting.ClubRecommendationDataTile>();
                    tile.transform.SetParent(tiles.transform);
                    var text = tile.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                    foreach (var (field, fieldValue) in new[] { ("_value", (object)text), ("_unit", new GameObject("Unit").AddComponent<TMPro.TextMeshProUGUI>()), ("_recommendationParameter", parameter) })
                        typeof(Zenlanix.PerformanceFitting.ClubRecommendationDataTile).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tile, fieldValue);
                    tile.PopulateTile(value);
                    return text;
                }
                try
                {
                    // A carry of 100 yd, as the recommendation card hands it in imperial units: 91.4 m once metric.
                    var carry = Tile(Zenlanix.PerformanceFitting.ClubRecommendationParameters.CarryM, 100f);
                    Assert.Equal("100.0", carry.text);
                    units.SetDistanceUnits(UnitSystem.Metric);
                    units.SetSpeedUnits(UnitSystem.Metric);
                    // 100 yd × 0.9144 = 91.44 m, shown with one decimal as "91.4"; the tile
                    // updates on the unit change without another PopulateTile.
                    Assert.Equal("91.4", carry.text);
                    // A ball speed of 241.4 km/h, as the card hands it in metric units, shows as it is, and as 150 mph once imperial.
                    var speed = Tile(Zenlanix.PerformanceFitting.ClubRecommendationParameters.BallSpeedMph, 241.4f);
                    // Made while the units are metric, the speed tile shows the value it was given
                    // unchanged.
                    Assert.Equal("241.4", speed.text);
                    units.SetDistanceUnits(UnitSystem.Imperial);
                    units.SetSpeedUnits(UnitSystem.Imperial);
                    Assert.Equal("100.0", carry.text);
                    // 241.4 km/h ÷ 1.609344 ≈ 150.0 mph, and the carry reads "100.0" again.
                    Assert.Equal("150.0", speed.text);
                }
                finally
                {
                    // Imperial units are set again in case an assertion left them metric;
                    // DestroyImmediate removes the tiles at once rather than at the end of the
                    // frame.
                    units.SetDistanceUnits(UnitSystem.Imperial);
                    units.SetSpeedUnits(UnitSystem.Imperial);
                    UnityEngine.Object.DestroyImmediate(tiles);
                }
            });
        }

        [Fact]
        public void The_studio_theme_switches_on_and_back()
        {
            _app.Main(() =>
            {
                var themes = ServiceLocator.Instance.ColorChangeController;
                IColorTheme latest = null;
                // The using disposes the subscription when the lambda ends; latest keeps the last
                // theme pushed.
                using var subscription = themes.OnColorThemeChangeObservable.Subscribe(theme => latest = theme);
                try
                {
                    // true switches to the dark theme; false, in the finally block, switches back
                    // to the white one.
                    themes.ChangeColorTheme(true);
                    Assert.False(themes.IsDefaultMode());
                    Assert.IsType<DarkColorTheme>(latest);
                }
                finally
                {
                    themes.ChangeColorTheme(false);
                }
                // Checked after the finally block, so these assertions prove the switch back
                // emitted WhiteColorTheme.
                Assert.True(themes.IsDefaultMode());
                Assert.IsType<WhiteColorTheme>(latest);
            });
        }

        [Fact]
        public void A_button_reset_with_no_page_takes_its_local_colours()
        {
            _app.Main(() =>
            {
                var button = new GameObject("Button");
                try
                {
                    button.AddComponent<UnityEngine.UI.Image>();
                    var component = button.AddComponent<Zenlanix.ColorChangeSystem.Components.ChangeColorComponent>();
                    component.contentType = Zenlanix.ColorChangeSystem.ContentTypes.confirmButton;
                    component.Colors = new[] { Color.red, Color.blue };
                    // No page is passed, so the button's colour must come from its own Colors
                    // array.
                    ServiceLocator.Instance.ColorChangeController.ResetObjectColor(null, button);
                    // The white theme's colour is the first, any other theme's the second.
                    Assert.Equal(ServiceLocator.Instance.ColorChangeController.IsDefaultMode() ? Color.red : Color.blue, button.GetComponent<UnityEngine.UI.Image>().color);
                }
                finally
                {
                    UnityEngine.Object.DestroyImmediate(button);
                }
            });
        }

        [Fact]
        public void A_theme_colour_is_taken_by_an_element_set_for_hover_colours_that_has_no_button()
        {
            _app.Main(() =>
            {
                var text = new GameObject("Text");
                try
                {
                    var label = text.AddComponent<TMPro.TextMeshProUGUI>();
                    var component = text.AddComponent<Zenlanix.ColorChangeSystem.Components.ChangeColorComponent>();
                    // The element has no Button, yet the hover-colours flag is set: SetColor must
                    // still colour the text.
                    component.switchLocalHoverButtonColors = true;
                    component.SetColor(Color.green);
                    Assert.Equal(Color.green, label.color);
                }
                finally
                {
                    UnityEngine.Object.DestroyImmediate(text);
                }
            });
        }

        [Fact]
        public void A_logo_image_takes_its_theme_colour()
        {
            _app.Main(() =>
            {
                var logo = new GameObject("Logo");
                try
                {
                    var image = logo.AddComponent<UnityEngine.UI.Image>();
                    var component = logo.AddComponent<Zenlanix.ColorChangeSystem.Components.ChangeColorComponent>();
                    // With the logo content type, SetColor is expected to colour the Image
                    // directly.
                    component.contentType = Zenlanix.ColorChangeSystem.ContentTypes.belterixLogo;
                    component.SetColor(Color.green);
                    Assert.Equal(Color.green, image.color);
                }
                finally
                {
                    UnityEngine.Object.DestroyImmediate(logo);
                }
            });
        }

        [Fact]
        public void A_sprite_swapping_image_enabled_under_the_current_theme_takes_its_local_colours()
        {
            _app.Main(() =>
            {
                var icon = new GameObject("Icon");
                try
                {
                    // The object is created inactive, so its fields and sprites are all set before
                    // it is enabled.
                    icon.SetActive(false);
                    var image = icon.AddComponent<UnityEngine.UI.Image>();
                    var component = icon.AddComponent<Zenlanix.ColorChangeSystem.Components.ChangeColorComponent>();
                    component.contentType = Zenlanix.ColorChangeSystem.ContentTypes.closeButtonIcon;
                    var texture = new Texture2D(1, 1);
                    // Both sprites are cut from one 1×1 texture; only their presence matters for
                    // sprite swapping.
                    component.Sprites = new[] { Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero) };
                    component.SwitchSprites = true;
                    component.Colors = new[] { Color.red, Color.blue };
                    component.SwitchLocalColors = true;
                    icon.SetActive(true);
                    // Despite the green passed in, the image is expected to keep its local colour
                    // for the current theme.
                    component.SetColor(Color.green);
                    // The white theme's colour is the first, any other theme's the second.
                    Assert.Equal(ServiceLocator.Instance.ColorChangeController.IsDefaultMode() ? Color.red : Color.blue, image.color);
                }
                finally
                {
                    UnityEngine.Object.DestroyImmediate(icon);
                }
            });
        }
    }
}
