// What the app reads from, and hands to, the device layer: the devices in the left and right slots, the last status
// reported, and the shot data worked out from a stored shot.
using System;
using PRIBEVIO;
using UniRx;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.ShotProcessing;

namespace Zenlanix.SDK
{
    public interface ISDKDataSource
    {
        PRIBEVIODeviceInfo LeftDevice { get; }
        PRIBEVIODeviceInfo RightDevice { get; }
        bool IsDeviceRightHanded { get; }
        ScreenAPI.Model LastStatusDeviceModel { get; }
        IObservable<Unit> OnPreShotLaunchObservable { get; }

        void SetLeftDevice(PRIBEVIODeviceInfo deviceInfo);
        void SetRightDevice(PRIBEVIODeviceInfo deviceInfo);
        bool HasLeftConnectedDevice();
        bool HasRightConnectedDevice();
        bool HasDualConnectedDevice();
        void SetTrackingMode(TrackingMode trackingMode);
        void SetBallType(BallType ballType);
        IObservable<IShot> SetShotData(IShot shot);
        void SetShotVectorPositions(IShot shot);
        void SendDeviceLogs();
    }
}
