/*
 * Base for components that take one of the isometric render textures from CamerasController, which
 * Zenject injects through the Constructor method. Subclasses call GetRenderTextureFromType in
 * Start, so injection must have happened by then.
 */
using System;
using Zenlanix.CameraManagment;
using UnityEngine;
using Zenject;

namespace Zenlanix.RenderTextures
{
    
    public abstract class RenderTextureReceiverComponent : MonoBehaviour
    {
        protected enum RenderTextureType
        {
            Isometric,
            IsometricSecondDisplay
        }
        
        private CamerasController _camerasController;
    
        [Inject]
        private void Constructor(CamerasController camerasController)
        {
            _camerasController = camerasController;
        }

        protected RenderTexture GetRenderTextureFromType(RenderTextureType renderTextureType)
        {
            // Each enum value maps to one texture on the isometric camera data; any other value
            // throws ArgumentOutOfRangeException.
            return renderTextureType switch
            {
                RenderTextureType.Isometric => _camerasController.IsometricCametaData.IsometricRenderTexture,
                RenderTextureType.IsometricSecondDisplay => _camerasController.IsometricCametaData
                    .IsometricSecondDisplayRenderTexture,
                _ => throw new ArgumentOutOfRangeException(renderTextureType.ToString())
            };
        }
    }
}
