using System;
using System.Linq;
using System.Threading.Tasks;
using DeviceMessages;
using DeviceMessages2;
using PRIBEVIO.Messaging;

namespace PRIBEVIO
{
    public abstract partial class Device : IComparable
    {
        #region Private Enums

        protected enum State
        {
            Initial,
            Connecting,
            Connected,
            TryReconnect,
            ReFindDevice,
            Reconnecting,
            Closing,
            Closed,
            // Names other parts give the same states.
            Created = Initial,
            InitialState = Initial,
            Disconnected = Closed
        }

        protected enum Action
        {
            Connect,
            Connected,
            Disconnect,
            OnDisconnect,
            Error,
            FoundDevice
        }

        #endregion Private Enums

        internal enum ValueCode : byte
        {
            Value0 = 0,
            Value1 = 1,
            Value2 = 2,
            Value3 = 3,
            Value4 = 4,
            Value5 = 5,
            Value10 = 10,
            Value12 = 12,
            Value13 = 13,
            Value14 = 14,
            Value15 = 15,
            Value16 = 16,
            Value17 = 17,
            Value18 = 18
        }

        public enum NetworkInterface : byte
        {
            NetworkInterfaceWifi = 0x01,
            NetworkInterfaceBT = 0x03,
        }

#if DEVICE_OTHER_VERSION
        // Another version of SetNetworkInfoAsync; the one built is in DeviceBase.cs (with its
        // blocking SetNetworkInfo).
        /// <summary>
        /// Builds, encrypts and sends a network-settings request, then awaits the matching
        /// SetNetworkInfoResponse. Throws when encryption returns null, so nothing unencrypted is
        /// ever sent.
        /// </summary>
        public async Task<SetNetworkInfoResponse> SetNetworkInfoAsync(
            NetworkInterface aiInt,
            bool enable,
            string sSSID,
            string password,
            bool useDHCP = true)
        {
            if (DeviceAPI.logEnvironment)
                DeviceAPI.WriteLog("srt Dvc_SetNetworkInfoA", false, false, false, false, false); //dmtrc
            var request = new SetNetworkInfoMessage2();
            request.SetInterface(aiInt);
            request.SetEnabled(enable);
            request.SetSsid(sSSID);
            request.SetPassphrase(password);
            // useDHCP is passed as the request's extra flag and defaults to true.
            request.SetExtraFlag(useDHCP);
            // Encryption must run after every field is set, since the encrypted bytes are what
            // gets sent.
            var message = EncryptMessage(request);
            if (message == null)
            {
                throw new Exception("SetNetworkInfoAsync - Failed to encrypt message");
            }

            var response =
                await SendRequestWaitForResponseAsync<SetNetworkInfoResponse>(message, PRIBEVIO.Messaging.Messages.SetNetworkInfoResponse).ConfigureAwait(false);

            if (DeviceAPI.logEnvironment)
                DeviceAPI.WriteLog("end Dvc_SetNetworkInfoA", false, false, false, false, false); //dmtrc
            return response;
        }

#endif

        #region Public methods

        internal async Task<PingResponse2> PingAsync()
        {
            return await CheckLinkAsync().ConfigureAwait(false);
        }

        internal async Task<BallLaunch> ReadShotDataAsync()
        {
            return await GetLatestShotAsync().ConfigureAwait(false);
        }

        internal async Task<VersionData> GetVersionAsync2()
        {
            return await GetVersionAsync().ConfigureAwait(false);
        }

        internal async Task<AltimeterData> GetAltimeterAsync2()
        {
            return await GetAltimeterAsync().ConfigureAwait(false);
        }

        internal async Task<byte> GetPuttingModeAsync2()
        {
            return await GetPuttingModeAsync().ConfigureAwait(false);
        }

        internal async Task<bool> GetResetResultAsync()
        {
            return await ResetDeviceAsync().ConfigureAwait(false);
        }

        internal async Task<DeviceTimeData> GetDeviceTimeAsync2()
        {
            return await GetDeviceTimeAsync().ConfigureAwait(false);
        }

        internal async Task<SleepMode> GetSleepModeAsync2()
        {
            return await GetSleepModeAsync().ConfigureAwait(false);
        }

        internal async Task<TrackingStatus> GetTrackingStatusAsync()
        {
            return await GetTrackModeAsync().ConfigureAwait(false);
        }

        internal async Task<SubscriptionInfo> SubscribeAsync()
        {
            return await GetSubscriptionInfoAsync().ConfigureAwait(false);
        }

        #endregion Public methods

#if DEVICE_OTHER_VERSION
        // Other versions of HandleMessage and ExchangeKeysAsync; the ones built are in Device.HandleMessage.cs
        // (the full message switch) and Device.ConnectAndRequests.cs (the key exchange Connect uses). This
        // version needs message classes of another protocol generation that are not here.
        /// <summary>
        /// Handles one incoming message: raises events for notifications, stamps the last-message
        /// time, then completes any waiting request of the same type. Returns false only for a null
        /// message.
        /// </summary>
        private async Task<bool> HandleMessage(PRIBEVIO.Messaging.Message message, bool isBusy)
        {
            if (message == null) return false;

            // Only logs; the message is still processed even when this condition holds.
            if (!isBusy && Info.HasCapability(DeviceInfo.Capability.Slot1))
            {
                DeviceAPI.WriteLog(
                    string.Concat("DEV:ProcessMessage ERROR: PutttingModeResponse received after Device came to IsStopped state -  msg: ", message.ToString(), "! dvc: ", this.ToString(false)),
                    false, false, false, false, false);
            }

            if (DeviceAPI.logEnvironment)
                DeviceAPI.WriteLog("srt prl MP_OnMessageReceived(" + ((Messages) message.MessageType).ToString() + ")", false, false, false, false, false);
            switch (message.MessageType)
            {
                // Security Certificate request & Response
                case (ushort) Messages.IdentifyDeviceResponse:
                {
                    // The identify response waits for the pending _identifyDevice task before
                    // handling goes on.
                    await _identifyDevice;
                }
                    break;

                case (ushort) Messages.ReadyForSecureSessionTwoNotification:
                    // Resets SecureSessionTwoCntrl so the second secure-session step can go ahead.
                    SecureSessionTwoCntrl.Reset();
                    break;

                // Sound notifications
                case (ushort) Messages.OnDeviceAssertData:
                {
                    // The "as" casts assume the payload class matches the message type; a mismatch
                    // gives null and a NullReferenceException when fields are read.
                    var dataPacket = message as OnDeviceAssert;
                    var data = new DeviceAssertData(dataPacket.WaveNum);
                    DispatchMessage(() => CallOnDeviceAssertData(new DeviceAssertDataArgs(data)));
                }
                    break;

                // Launch data
                case (ushort) Messages.OnBallLaunchDataAvailable:
                {
                    var dataPacket = message as BallLaunch;
                    DispatchMessage(() => CallOnBallLaunch(new BallLaunchArgs(dataPacket)));
                }
                    break;

                // Spin data
                case (ushort) Messages.OnSpinDataAvailable:
                {
                    var dataPacket = message as OnSpinDataAvailable;
                    var data = new SpinData(dataPacket.TotalSpin, dataPacket.SpinAxis, dataPacket.BackSpin, dataPacket.SideSpin,dataPacket.SpinConfidence,dataPacket.TimeOffset,dataPacket.Flag);
                    DispatchMessage(() => CallOnSpinData(new SpinDataArgs(data)));
                    
                }
                break;

                // Club data
                case (ushort) Messages.OnClubDataAvailable:
                {
                    var dataPacket = message as OnClubDataAvailable;
                    var data = new ClubData(dataPacket);
                    DispatchMessage(() => CallOnClubData(new ClubDataArgs(data)));
                    
                }
                break;
                    
                case (ushort)Messages.TrackingStatus:
                {
                    // Passes the current statusData field, not data read from this message.
                    DispatchMessage(() => CallOnStatusData(new StatusDataArgs(statusData)));
                }
                    break;
            }

            if (DeviceAPI.logEnvironment)
                DeviceAPI.WriteLog("end prl MP_OnMessageReceived(" + ((Messages) message.MessageType).ToString() + ")", false, false, false, false, false);


            // Ping replies do not refresh _lastMesgTime, so only real traffic counts as recent
            // activity.
            if ((PRIBEVIO.Messaging.Messages) message.MessageType != PRIBEVIO.Messaging.Messages.PingResponse)
            {
                _lastMesgTime = DateTime.Now;
            }

            // Completes the request waiting for this message type, if any. Notification types
            // reach this too and simply find no waiter.
            void Dispatch(PRIBEVIO.Messaging.Messages messageType, object value)
            {
                string messageName = PRIBEVIO.Messaging.Message.ToString(messageType);
                bool isPing = messageType == PRIBEVIO.Messaging.Messages.PingResponse;
                if (DeviceAPI.logErrors && !isPing)
                    DeviceAPI.WriteLog(String.Concat("DEV:ProcessMessage: msg=", messageName), false, false, false, false, false);

                // The pending entry is taken out here, so a duplicate reply of the same type finds
                // no waiter and is only logged.
                if (TryTakePendingResponse(messageType, out var response))
                {
                    if (DeviceAPI.logErrors)
                        DeviceAPI.WriteLog(String.Concat("DEV:ProcessMessage: TrySetResult set for msg=", messageName),
                            false, false, false, false, false);

                    if (response == null)
                    {
                        DeviceAPI.WriteLog(String.Concat("DEV:ProcessMessage: Ignoring msg=", messageName, " - response is null"),
                            false, false, false, false, false);
                        return;
                    }

                    // Have to set in a task or data packet look up and this process
                    // get blocked.
                    var result = Task.Run(() => response.TrySetResult(value));
                    var r2 = result.Result;
                    if (DeviceAPI.logErrors)
                        DeviceAPI.WriteLog(String.Concat(String.Format("DEV:ProcessMessage: result={0} status = {1} for msg=", r2, result.Status), messageName),
                            false, false, false, false, false);
                }
                else if (!isPing)
                    DeviceAPI.WriteLog(String.Concat("DEV:ProcessMessage: Failed to find waiter for msg=", messageName),
                            false, false, false, false, false);
            }

            // Runs after the event dispatches, so listeners are queued before a waiting request
            // resumes.
            Dispatch((PRIBEVIO.Messaging.Messages) message.MessageType, message);

            return true;
        }

        /// <summary>
        /// Sends the unlock key and waits for the second secure-session response; throws the same
        /// way SendRequestWaitForResponseAsync does.
        /// </summary>
        private async Task<UnlockDeviceResponse2> ExchangeKeysAsync(byte[] requestRaw)
        {
            if (DeviceAPI.logEnvironment)
                DeviceAPI.WriteLog("srt Dvc_Sendnk.d", false, false, false, false, false); //dmtrc

            var request = new UnlockDeviceRequest();
            request.SetUnlockKey(requestRaw);

            if (DeviceAPI.logEnvironment)
                DeviceAPI.WriteLog("strt Dvc_Sendnk.d_-_SendRequestWaitForResponse!", false, false, false, false, false); //dmtrc

            // The request is sent without EncryptMessage, unlike SetNetworkInfoAsync, because it
            // takes part in setting up the keys.
            Task<UnlockDeviceResponse2> resp = SendRequestWaitForResponseAsync<UnlockDeviceResponse2>(request, PRIBEVIO.Messaging.Messages.SecureSessionTwoRequestResponse);
            var response = await resp.ConfigureAwait(false);

            if (DeviceAPI.logEnvironment)
                DeviceAPI.WriteLog("end Dvc_Sendnk.d_-_SendRequestWaitForResponse!", false, false, false, false, false); //dmtrc

            return response;
        }



    #endif
    }
}
