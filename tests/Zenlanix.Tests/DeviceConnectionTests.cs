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
    }
}
