/*
 * Subpage contract: root GameObject, activation, container data, a string id and disposal.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public interface ISubpage
    {
        GameObject GetSubpageRoot();
        void SetActive(bool isActive);
        void SetContainerData();
        string GetSubpageId();
        void Dispose();

    }
}
