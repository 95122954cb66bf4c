/*
 * Flight-view camera contract: computes top and side camera properties from an outlier shot, axis,
 * aspect ratio and position bounds, and binds a camera to a named render texture.
 */
using Zenlanix.Components.FlightView;
using UnityEngine;

namespace Zenlanix.CameraManagment.Cameras
{
    public interface IFlightViewCamera
    {
        FlightViewCameraItem.CalculatedCameraProperties SetTopCamera(PerformanceShot outlierShot, Axis axis, float aspectRatio, Vector2 maxPos);
        FlightViewCameraItem.CalculatedCameraProperties SetSideCamera(PerformanceShot outlierShot, Axis axis, float aspectRatio, Vector2 minPos, Vector2 maxPos);
        void SetRenderTexture(ref RenderTexture targetTexture, Camera camera, int width, int height, string rttName = "");
        void SetBGColors();
        Camera GetSideCamera();
    }
}
