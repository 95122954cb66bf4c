/*
 * Lists online sessions as selectable panels and deletes the selected ones on the server. Showing
 * with PlmSubscriptionSessionSendUiData builds one panel per session model, all sharing one auth
 * token; hiding disposes every panel. Remove takes the selected panels out of the list, disposes
 * them and sends a delete request for each, leaving the page open. Cancel and close hide the page
 * through SetActive.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlanix.EventSystem;
using Zenlanix.Networking.Data;
using NetworkingSessionModel = Zenlanix.Networking.Data.NetworkingSessionModel;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Panels;
using Zenlanix.UiManagment.UiData;
using SytaTra.Models.Sessions;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    public class SessionRemoveLibraryPage : BasePage
    {
        /// <summary>
        /// Null until Initialize, and both DestroyPanels and DestroySelected check for that.
        /// </summary>
        private List<SessionRemoveLibraryPanel> sessionRemoveLibraryPanels;
        
        public SessionRemoveLibraryPage(IUiManager uiManager) : base(uiManager) { }

        public override void Initialize()
        {
            base.Initialize();

            sessionRemoveLibraryPanels = new List<SessionRemoveLibraryPanel>();
            Button removeButton = GetPageComponent<SessionRemoveLibraryPageComponent>().removeButton;
            Button cancelButton = GetPageComponent<SessionRemoveLibraryPageComponent>().cancelButton;
            Button closeButton = GetPageComponent<SessionRemoveLibraryPageComponent>().closeButton;
            removeButton.onClick.AddListener(DestroySelected);
            // Cancel and close go through SetActive(false), so the panels are disposed as well as
            // hidden.
            cancelButton.onClick.AddListener(()=>SetActive(false, null));
            closeButton.onClick.AddListener(()=>SetActive(false, null));
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        private void SetSessions(PlmSubscriptionSessionSendUiData data)
        {
            // Panels are appended without clearing, so showing twice with no hide in between lists
            // each session twice.
            for (int i = 0; i < data.networkingSessionModel.Count; i++)
            {
                CreatePanel(data.networkingSessionModel[i], data.authToken);
            }
        }

        private void CreatePanel(NetworkingSessionModel networkSessionModel, string token)
        {
            var component = GetPageComponent<SessionRemoveLibraryPageComponent>();
            // Each panel is built from the component's prefab and content holder, then gets its
            // session and token before its colours are set.
            var sessionItemsPanel = new SessionRemoveLibraryPanel(component.dataPrefab, component.contentHolder);
            sessionRemoveLibraryPanels.Add(sessionItemsPanel);
            sessionItemsPanel.SetData(networkSessionModel, token);
            sessionItemsPanel.SetColors();
        }

        private void DestroyPanels()
        {
            if (sessionRemoveLibraryPanels != null)
            {
                foreach (var panel in sessionRemoveLibraryPanels)
                {
                    panel.Dispose();
                }
                // The list object is kept and reused for the next show.
                sessionRemoveLibraryPanels.Clear();
            }
        }

        private void DestroySelected()
        {
            if (sessionRemoveLibraryPanels != null)
            {
                // ToList takes a snapshot of the selection first. The loop removes from
                // sessionRemoveLibraryPanels, and removing while enumerating the live Where query
                // would throw.
                var selectedSessions = sessionRemoveLibraryPanels.Where(x => x.CheckIsSelected()).ToList();

                for (int i = 0; i < selectedSessions.Count; i++)
                {
                    sessionRemoveLibraryPanels.Remove(selectedSessions[i]);
                    selectedSessions[i].Dispose();
                    
                    // Guid.Parse throws FormatException on a malformed string. That would end the
                    // loop after this panel had already been removed and disposed.
                    DeleteSessionParams deleteSessionParam = new DeleteSessionParams()
                    {
                        AuthorizationToken = System.Guid.Parse(selectedSessions[i].authTokenCache), SessionGuid = System.Guid.Parse(selectedSessions[i].sessionIdCache)
                    };
                    
                    // Sent with a null callback, so the server's answer isn't handled here and the
                    // panel is gone whatever the result.
                    ServiceLocator.Instance.NetworkManager.DeleteSession(deleteSessionParam, null);
                }
            }
        }
        
        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                // Other data types show the page with no panels added.
                if (data is PlmSubscriptionSessionSendUiData networkPlmSubscriptionPiData)
                    SetSessions(networkPlmSubscriptionPiData);
            }
            else
            {
                DestroyPanels();
            }
            
            page.SetActive(state);
        }
    }
}
