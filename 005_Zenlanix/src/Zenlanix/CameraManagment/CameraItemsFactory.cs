/*
 * Creates camera items of a type picked at run time through the Zenject container, which injects
 * their constructor dependencies; a given Camera is passed as an extra argument, and without one
 * the type must resolve on its own.
 */
using Zenlanix.CameraManagment.Cameras;
using UnityEngine;
using Zenject;

namespace Zenlanix.CameraManagment
{
    public class CameraItemsFactory : PlaceholderFactory<System.Type, Camera, BaseCameraItem>
    {
        private DiContainer _container;

        public CameraItemsFactory(DiContainer container)
        {
            _container = container;
        }

        public override BaseCameraItem Create(System.Type type, Camera cameraObject = null)
        {            
            if(cameraObject != null)
                return (BaseCameraItem)_container.Instantiate(type, new System.Collections.Generic.List<object>(){cameraObject});
            else
                return (BaseCameraItem)_container.Instantiate(type);
        }
    }
}
