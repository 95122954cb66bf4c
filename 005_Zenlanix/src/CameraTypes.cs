/// <summary>
/// Names the app's camera kinds, numbered 0 to 8 in declaration order.
/// </summary>
public enum CameraTypes
{
    IsometricCameraType,
    UiCamera,
    FlightViewCameras,
    ChaseCamera,
    CameraHittingView,
    CameraDefaultLayout,
    HeatmapCamera,
    ContainerCamera,
    ScreenshotCamera
}
