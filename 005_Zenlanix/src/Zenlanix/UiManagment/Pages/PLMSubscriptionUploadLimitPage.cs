/*
 * Asks the user whether to remove stored sessions, using the actions, session list, gold flag and
 * token passed in through SetActionForUploading or SetActive. The description text depends on the
 * gold flag. Confirming with the flag set opens SessionRemoveLibraryPage with the same data.
 * Without it, the oldest session is deleted through the network manager and loadAction runs on the
 * main thread when the delete callback fires. Declining runs cancelAction, and both buttons hide
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SytaTra.Models.Sessions;
using Zenlanix.Networking.Data;
using NetworkingSessionModel = Zenlanix.Networking.Data.NetworkingSessionModel;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine.Events;

namespace Zenlanix.UiManagment.Pages
{
    public class PLMSubscriptionUploadLimitPage : BasePage
    {
        /// <summary>
        /// Runs on the main thread after the oldest session is deleted, or is passed on to the
        /// session library popup.
        /// </summary>
        private Action loadAction;
        /// <summary>
        /// Runs when the user declines, and is also forwarded to the session library popup.
        /// </summary>
        private Action cancelAction;
        /// <summary>
        /// Candidate sessions; RemoveOldestSession needs at least one entry.
        /// </summary>
        private List<NetworkingSessionModel> networkingSessionModel;
        private bool isGoldSubscription;
        private string authToken;

        public PLMSubscriptionUploadLimitPage(IUiManager uiManager,
            SaveLibrary saveLibrary) : base(uiManager, saveLibrary) { }

        
        #region Page Methods

        public override void Initialize()
        {
            base.Initialize();
            PLMSubscriptionUploadLimitPageComponent pageComponent = GetPageComponent<PLMSubscriptionUploadLimitPageComponent>();
            pageComponent.confirmButton.onClick.AddListener(OnClickConfirmRemoveSession);
            pageComponent.declineButton.onClick.AddListener(OnClickDeclineRemoveSession);
        }

        #endregion Page Methods

        #region UI Methods

        /// <summary>
        /// The values stay stored until the next call, so the buttons act on the latest set.
        /// </summary>
        public void SetActionForUploading(Action loadAction, Action cancelAction, List<NetworkingSessionModel> networkingSessionModel, 
            bool isGoldSubscription, string authToken)
        {
            this.loadAction = loadAction;
            this.cancelAction = cancelAction;
            this.networkingSessionModel = networkingSessionModel;
            this.isGoldSubscription = isGoldSubscription;
            this.authToken = authToken;

            if (this.isGoldSubscription)
            {
                GetPageComponent<PLMSubscriptionUploadLimitPageComponent>().descriptionText.SetText("Do you want to remove old sessions with session browser?", true);
            }
            else
            {
                GetPageComponent<PLMSubscriptionUploadLimitPageComponent>().descriptionText.SetText("Do you want to remove oldest session?", true);
            }
        }
        
        private void OnClickConfirmRemoveSession()
        {
            if (isGoldSubscription)
            {
                Logger.Log("TODO open session library");
                // The popup receives the same actions and sessions, so loading or cancelling is
                // left to it.
                _uiManager.ShowPopup<SessionRemoveLibraryPage>(new PlmSubscriptionSessionSendUiData()
                {
                    networkingSessionModel = networkingSessionModel, 
                    isGoldSubscription = true,
                    authToken = authToken,
                    loadAction = loadAction,
                    cancelAction = cancelAction
                });
            }
            else
            {
                // This only starts the delete; the page hides straight away without waiting for
                // it.
                RemoveOldestSession(authToken);
            }
            Hide();
        }

        private void OnClickDeclineRemoveSession()
        {
            // The null-conditional call lets a page set up without a cancel action simply hide.
            cancelAction?.Invoke();
            Hide();
        }

        
        #endregion UI Methods

        private void RemoveOldestSession(string authToken)
        {
            // Sorting ascending by Created puts the earliest session first. An empty list yields
            // null, so the list must not be empty.
            NetworkingSessionModel sessionModel = networkingSessionModel.OrderBy(x => x.Created).FirstOrDefault();

            // Both strings must be in a format the Guid constructor accepts, or it throws before
            // the request is sent.
            ServiceLocator.Instance.NetworkManager.DeleteSession(new DeleteSessionParams
                {
                    SessionGuid = new System.Guid(sessionModel.Guid),
                    AuthorizationToken = new System.Guid(authToken)
                }, () =>
            {
                // loadAction is queued to the Unity main thread instead of running inside the
                // network callback.
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    loadAction?.Invoke();
                });
            }, null);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Does not call base.SetActive; it only toggles the page object.
        /// </summary>
        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                // Null data or data of another type leaves the previously stored values in place
                // while showing.
                if (data is PlmSubscriptionSessionSendUiData uiData)
                {
                    SetActionForUploading(uiData.loadAction, uiData.cancelAction, uiData.networkingSessionModel, uiData.isGoldSubscription, uiData.authToken);
                }
            }

            page.SetActive(state);
        }
    }
}
