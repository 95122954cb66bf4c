/*
 * Gives isometric camera items one read-only flag: whether compare mode is enabled.
 */
namespace Zenlanix.CameraManagment.Cameras
{
    public interface IIsometricViewCameraItemDataSource
    {
        bool CompareModeEnabled { get; }
    }
}
