/*
 * Isometric camera contract: steps or sets the view type, reads the current type, sizes the
 * orthographic view for compared shot groups, and holds rendering back while the chase camera
 * shows.
 */
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Zenlanix.CameraManagment.Cameras
{
    public interface IIsometricCamera
    {
        void SelectNextCameraType();
        void SelectPreviousCameraType();
        void BlockRenderWhileShowChaseCamera(bool isOnFlight);
        IsometricViewType GetCameraType();
        void EnableCameraUntil(Func<bool> checkFlight);
        float GetOrthographicSize(ShotGroupsForComparison shotGroupsForComparison);
        void SetCamera(IsometricViewType type);
    }
}
