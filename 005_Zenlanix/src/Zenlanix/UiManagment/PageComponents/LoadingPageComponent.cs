/*
 * Loading page whose close button raises OnCancelLoadingCanvasEvent and which can swap between a
 * regular and a non-intrusive loading panel.
 */
using Zenlanix.EventSystem;
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public class LoadingPageComponent : MonoBehaviour, IPageComponent
    {
        public bool isMirror;
        [SerializeField] private GameObject _regularLoading;
        [SerializeField] private GameObject _nonIntrusiveLoading;

        public void OnCloseButtonHandler()
        {
            EventManager.Instance.Invoke<OnCancelLoadingCanvasEvent>();
        }

        /// <summary>
        /// Exactly one of the two panels is active after each call.
        /// </summary>
        public void SwitchPanels(bool isRegular)
        {
            _regularLoading.SetActive(isRegular);
            _nonIntrusiveLoading.SetActive(!isRegular);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
