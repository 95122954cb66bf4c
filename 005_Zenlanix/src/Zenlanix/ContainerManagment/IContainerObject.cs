/*
 * A container exposes its camera, game object and parent transform, carries an int id and an int
 * type code, and can be destroyed.
 */
using UnityEngine;

namespace Zenlanix.ContainerManagment
{
    public interface IContainerObject
    {
        void SetContainerCamera(Camera camera);
        Camera GetContainerCamera();
        GameObject GetContainerObject();
        Transform GetParent();
        int GetContainerId();
        void DestroyContainer();
        int GetContainerType();
    }
}
