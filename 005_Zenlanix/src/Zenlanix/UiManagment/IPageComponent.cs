/*
 * Lets a component return the GameObject of its page.
 */
using UnityEngine;

namespace Zenlanix.UiManagment
{
    public interface IPageComponent
    {
        GameObject GetPage();
    }
}
