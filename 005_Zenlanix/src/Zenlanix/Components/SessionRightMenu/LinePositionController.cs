/*
 * Moves the isometric view's idle and look-at virtual cameras along x to follow a line-position
 * value. After injection, it hands itself to the line-position data source through the injection
 * coordinator, which calls Injection once that source is available.
 */
using Zenlanix.CameraManagment;
using Zenlanix.Tools;
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class LinePositionController : InjectableMonoBehaviour, ISessionRightMenuLinePositionController
    {
        private const float StartPosition = 430f;
        private const float MoveModifier = 1.1f;
        
        private CamerasController _camerasController;

        [Inject]
        private void Constructor(CamerasController camerasController)
        {
            _camerasController = camerasController;
        }
        
        [Inject]
        private void Inject(InjectionCoordinator injectionCoordinator, CamerasController camerasController)
        {
            injectionCoordinator.Inject<ILinePositionControllerDataSource>(Injection);
        }

        private void Injection(ILinePositionControllerDataSource dataSource)
        {
            dataSource.SetLinePositionController(this);
        }

        public void UpdateTarget(float value)
        {
            var setupCameraItem = _camerasController.IsometricViewCameraItem.VirtualCameraIdle;
            var lookAtCameraItem = _camerasController.IsometricViewCameraItem.VirtualCameraLook;

            // The value is scaled and offset from a fixed start. Example: a value of 100 gives 430
            // + 100 × 1.1 = 540.
            var newX = StartPosition + value * MoveModifier;
                
            // The y and z come from the look-at camera and are written to both cameras, so
            // afterwards the two cameras share one position.
            var position = lookAtCameraItem.transform.position;
            position.x = newX;
                
            setupCameraItem.transform.position = position;
            lookAtCameraItem.transform.position = position;
        }
    }
}
