/*
 * Resizes a container and reports its current Rect.
 */
using UnityEngine;

namespace Zenlanix.ContainerManagment
{
    public interface IResizeContainer
    {
        void ResizeContainer();
        Rect GetRect();
    }
}
