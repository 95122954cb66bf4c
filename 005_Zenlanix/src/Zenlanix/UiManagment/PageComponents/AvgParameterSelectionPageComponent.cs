/*
 * Controls the average-parameter selector. It can be closed by an outside click, by the close
 * handler or by Hide. Showing and hiding go through the default layout page's component instead of
 * toggling this GameObject.
 */
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class AvgParameterSelectionPageComponent : OutsideClickComponent, IPageComponent
    {
        public RectTransform SizeSetter;

        private RectTransform rect;
        private IUiManager _uiManager;

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Awake()
        {
            rect = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Overrides the base Close so that closing goes through the same Hide path as the close
        /// handler.
        /// </summary>
        protected override void Close()
        {
            Hide();
        }

        public void OnCloseAvgParamHandler()
        {
            Hide();
        }

        public void Show()
        {
         // The page is looked up through the UI manager on every call; nothing is cached.
         _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().ShowAvgParameter();
        }

        public void Hide()
        {
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().HideAvgParameter();
        }

        public GameObject GetPage()
        {
            return this.gameObject;
        }
    }
}
