/*
 * IUiData payload with load and cancel actions, a list of NetworkingSessionModel entries, a
 * gold-subscription flag and an auth token string.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Networking.Data;

namespace Zenlanix.UiManagment.UiData
{
    public class PlmSubscriptionSessionSendUiData : IUiData
    {
        public Action loadAction;
        public Action cancelAction;
        public List<NetworkingSessionModel> networkingSessionModel;
        public bool isGoldSubscription;
        public string authToken;
    }
}
