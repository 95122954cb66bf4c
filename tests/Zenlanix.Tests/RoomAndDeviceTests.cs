using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        [Fact]
        public void A_room_size_typed_on_the_room_page_is_the_SDKs_room_and_saved_to_the_room_file()
        {
            _app.Main(() =>
            {
                var room = UnityEngine.Object.FindObjectOfType<RoomConfigPanelController>(true);
                var fields = SessionWithShots.Field<List<RoomConfigInputField>>(room, "configInputFields").ToDictionary(field => field.Type);
                var path = Path.Combine(_app.Scene.DataDir, @"C:\ProgramData\Zenlanix\ZenlanixRoomConfig.json");
                // The page shows the shipped settings' imperial units: feet, and inches in the decimal input.
                int Inches(InputType type) => 12 * int.Parse(fields[type].InputWhole.text) + int.Parse(fields[type].InputDecimal.text);
                void TypeIn(InputType type, string feet, string inches)
                {
                    fields[type].InputWhole.text = feet;
                    fields[type].InputDecimal.text = inches;
                }
                void Save() => SessionWithShots.Field<Button>(room, "_saveButton").onClick.Invoke();
                // At the start the page filled its fields from the room file.
                var file = JObject.Parse(File.ReadAllText(path));
                Assert.Equal(Math.Round((double)file["ScreenWidth_m"] / 0.0254), Inches(InputType.Width));
                Assert.Equal(Math.Round((double)file["ScreenHeight_m"] / 0.0254), Inches(InputType.Height));
                Assert.Equal(Math.Round(-(double)file["GC2Config"]["RightHandRoomOffset_m"]["Z"] / 0.0254), Inches(InputType.DZ));
                var start = fields.Values.Select(field => (field.Type, field.InputWhole.text, field.InputDecimal.text)).ToList();
                try
                {
                    // 17 ft 3 in wide, 10 ft high, the device 12 ft 6 in from the screen.
                    TypeIn(InputType.Width, "17", "3");
                    TypeIn(InputType.Height, "10", "0");
                    TypeIn(InputType.DZ, "12", "6");
                    Save();
                    file = JObject.Parse(File.ReadAllText(path));
                    foreach (var config in new[] { JObject.FromObject(ScreenAPI.GetRoomConfigCurrent()), file })
                    {
                        Assert.Equal(207 * 0.0254, (double)config["ScreenWidth_m"], 4);
                        Assert.Equal(120 * 0.0254, (double)config["ScreenHeight_m"], 4);
                        Assert.Equal(-150 * 0.0254, (double)config["GC2Config"]["RightHandRoomOffset_m"]["Z"], 4);
                    }

                    // A distance over the page's 999 m (999 ft and 40000 in) is clamped to it.
                    TypeIn(InputType.DZ, "999", "40000");
                    Save();
                    Assert.Equal(-999, ScreenAPI.GetRoomConfigCurrent().GC2Config.RightHandRoomOffset_m.Z);
                    Assert.Equal(-999, (double)JObject.Parse(File.ReadAllText(path))["GC2Config"]["RightHandRoomOffset_m"]["Z"]);

                    // A negative X offset in the SDK's room (the device 1 ft 6 in to the other side) is shown as such and
                    // kept when the page redraws its fields, here as its GC2 toggle is switched off and on, and saved.
                    ScreenAPI.GetRoomConfigCurrent().GC2Config.RightHandRoomOffset_m.X = -18 * 0.0254;
                    var gc2 = SessionWithShots.Field<Toggle[]>(room, "_deviceToggles")[(int)Zenlanix.SDK.SDKDataModel.DeviceType.GC2];
                    gc2.isOn = false;
                    gc2.isOn = true;
                    Assert.Equal(("-1", "6"), (fields[InputType.DX].InputWhole.text, fields[InputType.DX].InputDecimal.text));
                    Save();
                    Assert.Equal(-18 * 0.0254, ScreenAPI.GetRoomConfigCurrent().GC2Config.RightHandRoomOffset_m.X, 4);
                    Assert.Equal(-18 * 0.0254, (double)JObject.Parse(File.ReadAllText(path))["GC2Config"]["RightHandRoomOffset_m"]["X"], 4);
                }
                finally
                {
                    // The start's sizes typed back and saved.
                    foreach (var (type, feet, inches) in start)
                        TypeIn(type, feet, inches);
                    Save();
                }
            });
        }

        /// <summary>The displays' swap while one of its four cameras is missing (the scene's, as on one display: the second display's
        /// UI camera) moves no camera and throws nothing.</summary>
        [Fact]
        public void The_display_swap_moves_no_camera_while_one_of_its_cameras_is_missing()
        {
            _app.Main(() =>
            {
                Camera layout1 = null;
                _app.Scene.Context.Container.Resolve<Zenlanix.CameraManagment.Locator.CameraLocationCoordinator>().GetCamera("CameraDefaultLayout1")
                    .Subscribe(camera => layout1 = camera).Dispose();
                var holder = new GameObject("CameraDisplaySwapper");
                holder.SetActive(false);
                _app.Scene.Context.Container.Inject(holder.AddComponent<global::Tools.Displays.CameraDisplaySwapper>(), null);
                holder.SetActive(true);
                try
                {
                    Zenlanix.EventSystem.EventManager.Instance.GetEvent<Zenlanix.EventSystem.OnCameraTargetDisplayChangedEvent>().InvokeBool(false);
                    Assert.Equal(0, layout1.targetDisplay);
                }
                finally
                {
                    UnityEngine.Object.Destroy(holder);
                    AppScene.Frames(1);
                }
            });
        }
    }
}
