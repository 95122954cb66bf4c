/*
 * Options panel opened and closed by data tile option events. Showing activates the page and plays
 * a show animation, while hiding only plays the hide animation.
 */
using Zenlanix.UiManagment.SubPages;
using UnityEngine;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class DataTileOptionsPage: BasePage
    {
        public bool initialization = false;
        private DataTileOptionsPageComponent _dataTileOptionsPageComponent;
        
        public DataTileOptionsPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // Cached here because SetActive needs it, so Initialize must run before the page is
            // shown or hidden.
            _dataTileOptionsPageComponent = GetPageComponent<DataTileOptionsPageComponent>();
            
            // These events call Show and Hide, which reach the SetActive override below.
            EventManager.Instance.GetEvent<OnOpenDataTileOptionsEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnCloseDataTileOptionsEvent>().simpleEvent += Hide;
        }

        public override void Dispose()
        {
            base.Dispose();
            
            EventManager.Instance.GetEvent<OnOpenDataTileOptionsEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnCloseDataTileOptionsEvent>().simpleEvent -= Hide;
        }

        public override void SetActive(bool state)
        {
            if(state)
            {
                page.SetActive(true);
                _dataTileOptionsPageComponent.ShowAnimation();
            }
            else
            {
                // The page GameObject is not deactivated here; only HideAnimation runs.
                _dataTileOptionsPageComponent.HideAnimation();
            }
        }
    }
}
