/*
 * Lets the right menu set the isometric camera view type.
 */
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.CameraManagment;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface ISessionRightMenuDataAggregatorActionHandler
    {
        void SetupCameraType(IsometricViewType type);
    }
       
}
