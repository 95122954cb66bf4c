/*
 * Toggles the data tile configuration on the default layout page and, when a receiver is set,
 * sends it with the selection limit through OnOpenDataTileOptionsEvent before closing any dropdown
 * menu.
 */
using Zenlanix.Events;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using Zenject;

namespace Zenlanix.MonoBehaviours
{
    public class DataSelectorEventRaiser : EventRaiser
    {
        [SerializeField]
        private GameObject dataReceiver;
        [SerializeField]
        private int maxSelections = 1;
        
        private IUiManager _uiManager;

        [Inject]
        private void Constructor(IUiManager uiManager) {
            _uiManager = uiManager;
        }
        
        public void RaiseEvent()
        {
            ShowDataTileOptions();
            if (dataReceiver != null)
            {
                // A receiver without a ShotDataDisplay is logged, and the method returns before
                // the dropdown close event, after the tile config has already been toggled.
                if (dataReceiver.GetComponent<ShotDataDisplay>() == null)
                {
                    Tools.Logger.Log("Data Receiver needs to inherit from ShotDataDisplay!");
                    return;
                }
            
                EventManager.Instance.GetEvent<OnOpenDataTileOptionsEvent>().intAndObjEvent?.Invoke(maxSelections, dataReceiver);
            }
            
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
        }

        private void ShowDataTileOptions() {
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().ToggleDataTileConfig();
        }
    }
}
