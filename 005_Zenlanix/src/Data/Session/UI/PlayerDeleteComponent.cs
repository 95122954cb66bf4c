/*
 * Backs a confirmation popup for deleting a player. ShowPlayerToDelete must run first, because it
 * stores the player and the UI manager that both button handlers use. Confirming starts the
 * removal through the injected DataSystemFacade and closes the popup, while cancelling only closes
 * it.
 */
using DataSystem;
using Zenlanix;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using SelmeDex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.UiManagment;
using Zenlanix.EventSystem;

namespace Data.Session.UI
{
    public class PlayerDeleteComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private TMP_Text _name;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Button _cancelButton;

        private IUiManager _uiManager;
        private FsxLivePlayer<PerformanceSession, PerformanceShot> _player;
        
        private DataSystemFacade _dataSystemFacade;
        
        public GameObject GetPage()
        {
            return gameObject;
        }

        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        public void ShowPlayerToDelete(IUiData uiData)
        {
            // A direct cast, so any other IUiData type throws InvalidCastException before anything
            // is stored.
            DeletePlayerMessageUiData data = (DeletePlayerMessageUiData)uiData;
            
            _player = data.Player;
            _uiManager = data.UiManager;

            _name.text = data.Player.playerName;
        }
        
        private void Awake()
        {
            _confirmButton.onClick.AddListener(OnConfirmClicked);
            _cancelButton.onClick.AddListener(OnCancelClicked);
        }
        
        /// <summary>
        /// Removes the same handlers that Awake added, so the buttons keep no reference to a
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _confirmButton.onClick.RemoveListener(OnConfirmClicked);
            _cancelButton.onClick.RemoveListener(OnCancelClicked);
        }
     
        private void OnConfirmClicked()
        {
            // Not awaited: the popup is destroyed straight away, and the player-selection update
            // event fires only after RemovePlayer has finished.
            DeletePlayerAsync();
            _uiManager.DestroyPage<PlayerDeleteConfirmationPopup>();
        }
        
        private void OnCancelClicked()
        {
            _uiManager.DestroyPage<PlayerDeleteConfirmationPopup>();
        }
        
        private async void DeletePlayerAsync()
        {
            await _dataSystemFacade.RemovePlayer(_player);
            Zenlanix.EventSystem.EventManager.Instance.Invoke<OnUpdatePlayerSelectionData>();
        }
    }
}
