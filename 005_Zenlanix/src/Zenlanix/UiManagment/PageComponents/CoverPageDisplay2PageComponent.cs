/*
 * Minimal page component: it returns its own GameObject as the page and holds a public
 * LoadingViewDelayComponent reference.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public class CoverPageDisplay2PageComponent : MonoBehaviour, IPageComponent
    {
        public LoadingViewDelayComponent loadingViewDelayComponent;
        public GameObject GetPage()
        {
            return this.gameObject;
        }
    }
}
