/*
 * Declares camera mask modes and the contract for a managed camera item. An item either creates
 * its own Unity camera or adopts one with its controller, and both paths return an int. It is then
 * configured, given layers and render textures, and updated when shot groups are compared or units
 * or the color theme change.
 */
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using UnityEngine;
using UnityEngine.Events;
using Zenlanix.UnitDisplay;
using System.Collections.Generic;

namespace Zenlanix.CameraManagment
{
    /// <summary>
    /// Mask values are explicit, so Default, CompareMode and ReportMode stay 0, 1 and 2 even if
    /// members are reordered.
    /// </summary>
    public enum CameraMask
    {
        Default = 0,
        CompareMode = 1,
        ReportMode = 2
    }
    public interface ICameraItem
    {
        int GetCameraId();
        void Initialize();
        void AddRenderTexture(RenderTexture renderTexture);
        void MoveCamera();
        void SetConfiguration(CameraConfigurationData cameraConfigurationData);
        void SetLayers(List<string> layers);

        int CreateCamera();
        int AddCamera(Camera camera, CamerasController camerasController);
        void SetEnableCamera(bool state);
        Camera GetCamera();
        void HandleComparisonOfShotGroups(ShotGroupsForComparison shotGroupsForComparison);
        void RespondToUnitChange(UnitSystem system);
        void Render(float delay = 0.1f);
        float GetOrthographicSize();
        void SetColorTheme();
    }
}
