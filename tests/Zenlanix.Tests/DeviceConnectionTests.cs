using DeviceConnections;
using TMPro;
using UnityEngine.UI;
using Xunit;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class DeviceConnectionTests
    {
        private readonly AppScene _app;

        public DeviceConnectionTests(AppScene app) { _app = app; }

        [Fact]
        public void An_LPi_is_handed_on_to_the_SDK_facades_connect()
        {
            _app.Main(() =>
            {
                var facade = (SDKFacade)Tools.CoreServiceLocator.Instance.SDKDataSource;
                // No live device can be made here, so the facade's connect answers "not connected" for it.
                var lpi = new PRIBEVIODeviceInfo { DeviceSerial = "LPI-0001", PRIBEVIODeviceType = DeviceType.LPi };
                var (connected, _) = AppScene.Wait(ServiceLocator.Instance.DeviceConnectionHandler.AttemptDeviceConnection(lpi, ConnectionType.Left));
                Assert.False(connected);
                Assert.DoesNotContain(facade.sdk.Lines, line => line.Contains("Unsupported device type"));
            });
        }
        /// <summary>The settings page's device panel, which the start sets up with no errors: its slot's search button opens the search
        /// dialog on the panel's connector, whose search runs through the SDK's; with no device here it ends, as its refresh's does, with
        /// none found and the spinner off. The dialog's close button closes it.</summary>
        [Fact]
        public void The_device_panels_search_runs_through_the_SDK_to_its_end_and_finds_none()
        {
            _app.Main(() =>
            {
                Assert.DoesNotContain(_app.StartErrors, error => error.Contains("DeviceConnections."));
                var panel = UnityEngine.Object.FindObjectOfType<DeviceMainComponent>(true);
                var grid = SessionWithShots.Field<SearchGridComponent>(panel, "_searchGridComponent");
                var spinner = SessionWithShots.Field<Image>(grid, "_loadingCircleImage");
                var dialog = _app.Scene.Context.Container.Resolve<UiManagment.IUiManager>().GetElement<UiManagment.Pages.SearchDialogPage>().GetPageObject();
                SessionWithShots.Field<Button>(SessionWithShots.Field<SlotComponent>(panel, "_rightSlot"), "_actionButton").onClick.Invoke();
                Assert.True(dialog.activeSelf);
                Assert.Same(panel.Connector, SessionWithShots.Field<IDeviceConnector>(grid, "_deviceConnector"));
                CloudAppTests.FramesUntil(() => !spinner.enabled);
                SessionWithShots.Field<Button>(grid, "_refreshButton").onClick.Invoke();
                Assert.True(spinner.enabled);
                CloudAppTests.FramesUntil(() => !spinner.enabled);
                Assert.Equal("0 found", SessionWithShots.Field<TMP_Text>(grid, "_resultsCount").text);
                Assert.DoesNotContain(((SDKFacade)Tools.CoreServiceLocator.Instance.SDKDataSource).sdk.Lines, line => line.Contains("Device search failed"));
                grid.CloseButton.onClick.Invoke();
                Assert.False(dialog.activeSelf);
            });
        }
    }
}
