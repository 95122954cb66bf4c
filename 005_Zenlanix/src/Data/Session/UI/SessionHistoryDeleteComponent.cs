/*
 * Backs the popup that confirms deleting a saved session. ShowSessionToDelete casts its data to
 * DeleteSessionMessageUiData, keeps the session and UI manager for the button handlers, and shows
 * the strings prepared by the session row. Confirming runs these steps in order: deselect the
 * session for loading, drop it from the coordinator's LoadedSessions, and delete it by id through
 * the injected DataSystemFacade. Only then is the popup closed and OnDeleteSessionEvent raised
 * with the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataSystem;
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;
using Zenlanix.UiManagment;

namespace Data.Session.UI
{
    public class SessionHistoryDeleteComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private TMP_Text _date;
        [SerializeField] private TMP_Text _shots;
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _club;
        [SerializeField] private TMP_Text _tags;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Button _cancelButton;

        private IUiManager _uiManager;
        private HistorySession _session;
        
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

        public void ShowSessionToDelete(IUiData uiData)
        {
            // A direct cast, so any other IUiData type throws InvalidCastException before anything
            // is stored.
            DeleteSessionMessageUiData data = (DeleteSessionMessageUiData)uiData;
            
            _session = data.Session;
            _uiManager = data.UiManager;
            
            _date.text = data.CreatedDateString;
            _shots.text = data.Session.ShotCount.ToString();
            _club.text = data.ClubStringList;
            _tags.text = data.TagStringList;
        }
        
        private void Awake()
        {
            _confirmButton.onClick.AddListener(OnConfirmClicked);
            _cancelButton.onClick.AddListener(OnCancelClicked);
        }
        
        private void OnDestroy()
        {
            _confirmButton.onClick.RemoveListener(OnConfirmClicked);
            _cancelButton.onClick.RemoveListener(OnCancelClicked);
        }
     
        private async void OnConfirmClicked()
        {
            // Awaited: the delete event on the next lines reloads the list from storage.
            await DeleteSessionAsync();
            // _session remains set after the page is destroyed, so the event still receives the
            // id.
            _uiManager.DestroyPage<SessionDeleteConfirmationPopup>();
            EventManager.Instance.InvokeInt<OnDeleteSessionEvent>(_session.Id);
        }
        
        private void OnCancelClicked()
        {
            _uiManager.DestroyPage<SessionDeleteConfirmationPopup>();
        }
        
        private async Task DeleteSessionAsync()
        {
            try
            {
                // Deselecting first lets the loading coordinator process the change before the
                // session is taken out of LoadedSessions below.
                await ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectSessionForLoading(_session.Id, false);
            }
            catch (Exception)
            {
                // Doesn't matter: the session wasn't loaded anyway
                Logger.LogWarning("Session wasn't loaded. No need to remove from loaded list.");
            }

            // The loaded copy is found by id, because LoadedSessions holds PerformanceSession
            // objects rather than the HistorySession kept here.
            PerformanceSession session =
                ServiceLocator.Instance.SessionCoordinatorLoadingController.LoadedSessions.FirstOrDefault(x =>
                    x.Id == _session.Id);
            ServiceLocator.Instance.SessionCoordinatorLoadingController.LoadedSessions.Remove(session);

            // Storage is deleted last, after the session has left the loading coordinator's state.
            await _dataSystemFacade.DeleteSessionById(_session.Id);
        }
    }
}
