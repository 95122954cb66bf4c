using System.Collections.Generic;
using System.IO;
using System.Reflection;
using global::Settings.Room;
using Newtonsoft.Json.Linq;
using PRIBEVIO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class RoomAndDeviceTests
    {
        private readonly AppScene _app;

        public RoomAndDeviceTests(AppScene app) { _app = app; }

        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private static object Field(object owner, string name) => owner.GetType().GetField(name, Private).GetValue(owner);

        [Fact]
        public void A_room_size_typed_on_the_room_page_is_the_SDKs_room_and_saved_to_the_room_file()
        {
            _app.Main(() =>
            {
                var room = Object.FindObjectOfType<RoomConfigPanelController>(true);
                var fields = (List<RoomConfigInputField>)Field(room, "configInputFields");
                var width = ScreenAPI.GetRoomConfigCurrent().ScreenWidth_m;
                // The scene's room page holds no input fields (page content): one blank screen width field, asleep, in its list,
                // wired as the page wires its fields.
                var input = new GameObject("Width");
                input.SetActive(false);
                var widthField = Host.ScenePlaceholders.Carrying<RoomConfigInputField>(input);
                typeof(RoomConfigPanelController).GetField("configInputFields", Private).SetValue(room, new List<RoomConfigInputField> { widthField });
                try
                {
                    typeof(RoomConfigPanelController).GetMethod("InitInputs", Private).Invoke(room, null);
                    // The page shows the shipped settings' imperial units: 16 ft 6 in is 198 in.
                    widthField.InputWhole.text = "16";
                    widthField.InputDecimal.text = "6";
                    ((Button)Field(room, "_saveButton")).onClick.Invoke();

                    Assert.Equal(198 * 0.0254, ScreenAPI.GetRoomConfigCurrent().ScreenWidth_m, 4);
                    var file = JObject.Parse(File.ReadAllText(Path.Combine(_app.Scene.DataDir, @"C:\ProgramData\Zenlanix\ZenlanixRoomConfig.json")));
                    Assert.Equal(198 * 0.0254, (double)file["ScreenWidth_m"], 4);
                }
                finally
                {
                    typeof(RoomConfigPanelController).GetField("configInputFields", Private).SetValue(room, fields);
                    Object.Destroy(input);
                    ScreenAPI.GetRoomConfigCurrent().ScreenWidth_m = width;
                    ScreenAPI.WriteRoomConfigFile();
                }
            });
        }
    }
}
