/*
 * Sends commands to a tracker device and reads back its typed replies, keeps the link alive with
 * periodic pings and reconnects, splits incoming bytes into frames, and encrypts and decrypts
 * message bodies. Each command method builds a request and passes it through EncryptMessage. It
 * then hands the request to SendAndGetResponse with a fresh ManualResetEventSlim and the expected
 * reply type, and returns a fixed fallback value when there is no reply or the reply has another
 * type. The synchronous wrappers run the async version on the thread pool and block on Result. The
 * isInitialized flag is shared: each command sets it while it runs, and RunConnectionLoop refuses
 * to start while it is set and holds it while looping. OnDataReceived collects transport bytes,
 * cuts out frames made of a 6-byte header plus payload, decrypts encrypted frames with
 * DecryptMessage and passes each one to HandleMessage.
 */
using System;

using System.Threading;
using System.Threading.Tasks;

using PRIBEVIO.Messaging;

namespace PRIBEVIO
{
    /// <summary>
    /// Manages a Device, the event loop which controls all aspects of its state,
    /// including connection and reconnection, as well as providing all methods
    /// for calling into the Tracker and for setting of either Tracker or Device
    /// specific parameters.
    /// </summary>
    public abstract partial class Device : IComparable
    {
        /// <summary>
        /// Runs the sleep-mode command on the thread pool and yields the device's
        /// SetSleepModeResponseResult, or SetSleepModeResponseResult.Error when the exchange gives
        /// nothing usable.
        /// </summary>
        public Task<SetSleepModeResponseResult> SetSleepModeAsync(SleepMode mode)
        {
            return Task.Run(() =>
            {
                using (var waitEvent = new System.Threading.ManualResetEventSlim(false))
                {
                    // Every command in this class sets isInitialized for its whole exchange, and
                    // the finally block clears it even if encryption, sending or logging throws.
                    // RunConnectionLoop returns at once if it is started while this flag is set.
                    isInitialized = true;
                    try
                    {
                        Logger.logr.Append(Localization.t.r().am() + ToString(false) + Localization.t.R().am() + SleepModeName(mode) + Localization.t.s().am());
                        // The mode is narrowed to a byte for the wire, and each command built in
                        // this class passes 0 as its first constructor argument.
                        var message = new DeviceMessages.SetSleepModeCommand(0, (byte)mode);
                        var msgtosend = EncryptMessage(message);
                        // The event is created per call and disposed by the using block once
                        // SendAndGetResponse returns, so it never outlives this one exchange.
                        var resp = SendAndGetResponse(msgtosend, Messages.SetSleepModeResponse, waitEvent);
                        // Error is the default result; only a reply of type
                        // DeviceMessages.SetSleepModeReply replaces it.
                        var result = SetSleepModeResponseResult.Error;
                        if (resp != null)
                        {
                            // The as-cast yields null for a reply of any other type, and that case
                            // is logged together with the reply itself.
                            var msg = resp as DeviceMessages.SetSleepModeReply;
                            if (msg != null)
                            {
                                result = msg.Result;
                                Logger.logr.Append(Localization.t.S().am() + ToString(false) + Localization.t.T().am() + result.ToString() + Localization.t.U().am());
                            }
                            else
                            {
                                Logger.logr.Append(Localization.t.t_().am() + ToString(false) + Localization.t.u().am() + resp + Localization.t.v().am());
                            }
                        }
                        else
                        {
                            Logger.logr.Append(Localization.a.f(Localization.t.w()).am() + ToString(false) + Localization.t.x().am());
                        }
                        return result;
                    }
                    finally
                    {
                        isInitialized = false;
                    }
                }
            });
        }

        /// <summary>
        /// Blocking wrapper: runs SetPuttingModeAsync on the thread pool and waits on Result, so a
        /// fault in the task surfaces as an AggregateException to the caller.
        /// </summary>
        public uint SetPuttingMode(bool isPuttingEnabled)
        {
            return Task.Run(() => SetPuttingModeAsync(isPuttingEnabled)).Result;
        }
        
        /// <summary>
        /// Sends the putting-mode flag and yields the PuttingMode value from the reply, or
        /// 0xFFFFFFFF when there is no reply or it has the wrong type.
        /// </summary>
        public Task<uint> SetPuttingModeAsync(bool isPuttingEnabled)
        {
            return Task.Run(() =>
            {
                using (var waitEvent = new System.Threading.ManualResetEventSlim(false))
                {
                    isInitialized = true;
                    try
                    {
                        Logger.logr.Append(Localization.t.V().am() + ToString(false) + Localization.t.W().am() + isPuttingEnabled + Localization.t.X().am());
                        var msg = new DeviceMessages.SetPuttingModeCommand(0, isPuttingEnabled);
                        var msgtosend = EncryptMessage(msg);
                        // The reply is expected under Messages.SetPuttingModeResponse.
                        // SendAndWaitForAck also gives this message type a shorter wait than other
                        // types.
                        var resp = SendAndGetResponse(msgtosend, Messages.SetPuttingModeResponse, waitEvent);
                        uint rc = 0xFFFFFFFF;
                        if (resp != null)
                        {
                            var reply = resp as DeviceMessages.SetPuttingModeReply;
                            if (reply != null)
                            {
                                // Only a reply of type DeviceMessages.SetPuttingModeReply replaces the marker.
                                rc = reply.PuttingMode;
                                Logger.logr.Append(Localization.t.Y().am() + ToString(false) + Localization.t.Z().am() + rc + Localization.t.aa().am());
                            }
                            else
                            {
                                Logger.logr.Append(Localization.t.x().am() + ToString(false) + Localization.t.ab().am() + resp + Localization.t.ac().am());
                            }
                        }
                        else
                        {
                            Logger.logr.Append(Localization.a.f(Localization.t.ad()).am() + ToString(false) + Localization.t.ae().am());
                        }
                        return rc;
                    }
                    finally
                    {
                        isInitialized = false;
                    }
                }
            });
        }

        /// <summary>
        /// Blocking wrapper around SetTrackModeAsync; the caller's thread waits on Result until the
        /// task ends.
        /// </summary>
        public TrackModeResponse SetTrackMode(TrackingMode mode)
        {
            return Task.Run(() => SetTrackModeAsync(mode)).Result;
        }

        public Task<TrackModeResponse> SetTrackModeAsync(TrackingMode mode)
        {
            return Task.Run(() =>
            {
                using (var waitEvent = new System.Threading.ManualResetEventSlim(false))
                {
                    isInitialized = true;
                    try
                    {
                        Logger.logr.Append(Localization.t.af().am() + ToString(false) + Localization.t.ag().am() + mode.ToString() + Localization.t.ah().am());
                        var message = new DeviceMessages.SetTrackModeCommand(0, (byte)mode);
                        var msgtosend = EncryptMessage(message);
                        var resp = SendAndGetResponse(msgtosend, Messages.TrackModeMessageResponse, waitEvent);
                        // respResult stays null unless a DeviceMessages.SetTrackModeReply arrives,
                        // and the return statement replaces null with a default-constructed
                        // TrackModeResponse.
                        TrackModeResponse? respResult = null;
                        if (resp != null)
                        {
                            var msg = resp as DeviceMessages.SetTrackModeReply;
                            if (msg != null)
                            {
                                respResult = msg.Result();
                                Logger.logr.Append(Localization.t.ai().am() + ToString(false) + Localization.t.aj().am() + respResult.ToJSON() + Localization.t.ak().am());
                            }
                            else
                            {
                                Logger.logr.Append(Localization.t.x().am() + ToString(false) + Localization.t.al().am() + resp + Localization.t.am().am());
                            }
                        }
                        else
                        {
                            Logger.logr.Append(Localization.a.f(Localization.t.an()).am() + ToString(false) + Localization.t.ao().am());
                        }
                        // The caller always gets a TrackModeResponse object, never null; on
                        // failure it is a new, default-constructed one.
                        return respResult ?? new TrackModeResponse();
                    }
                    finally
                    {
                        isInitialized = false;
                    }
                }
            });
        }

        /// <summary>
        /// When Info lacks the mode capability, the device is never contacted; the call logs that
        /// fact and returns a new, empty TrackingStatus.
        /// </summary>
        public TrackingStatus GetTrackMode()
        {
            // The DeviceInformation value is cast to DeviceInfo.Capability so that it can be
            // passed to HasCapability.
            if (!Info.HasCapability((DeviceInfo.Capability)DeviceInfo.DeviceInformation.ModeDeviceInfo))
            {
                DeviceAPI.WriteLog(Localization.StringTable.GetString340() + ToString(false), false, false, false, false, false);
                return new TrackingStatus();
            }
            if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog(Localization.StringTable.GetString341(), false, false, false, false, false);
            // The thread-pool task is waited on synchronously, so this call blocks until the
            // status exchange finishes.
            TrackingStatus status = Task.Run(() => GetTrackingStatusAsync()).Result;
            if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString342(), status), false, false, false, false, false);
            return status;
        }

        /// <summary>
        /// Requests the current tracking status and copies each flag from a
        /// DeviceMessages.TrackingStatusReply into a new TrackingStatus.MessageData.
        /// </summary>
        public Task<TrackingStatus> GetTrackModeAsync()
        {
            return Task.Run(() =>
            {
                using (var waitEvent = new System.Threading.ManualResetEventSlim(false))
                {
                    isInitialized = true;
                    try
                    {
                        Logger.logr.Append(Localization.t.at().am() + ToString(false));
                        var message = new DeviceMessages.GetTrackModeCommand(0);
                        var msgtosend = EncryptMessage(message);
                        // The expected reply type passed here is Messages.SetTrackModeResponse,
                        // while the reply is then cast to DeviceMessages.TrackingStatusReply
                        // below.
                        var resp = SendAndGetResponse(msgtosend, Messages.SetTrackModeResponse, waitEvent);
                        // A fresh, empty status is returned when there is no reply or the reply
                        // has the wrong type. Data is filled in only from a DeviceMessages.TrackingStatusReply
                        // reply.
                        TrackingStatus trackingStatus = new TrackingStatus();
                        if (resp != null)
                        {
                            var status = resp as DeviceMessages.TrackingStatusReply;
                            if (status != null)
                            {
                                // Data is set only in this branch. In the other two branches the
                                // returned status keeps whatever a new TrackingStatus starts with.
                                trackingStatus.Data = new TrackingStatus.MessageData()
                                {
                                    trackModeFromApi = status.TrackModeFromApi(),
                                    trackModeFromHw = status.TrackModeFromHw(),
                                    ftpActive = status.FtpActive(),
                                    deviceReboot = status.DeviceReboot(),
                                    mspTamper = status.MspTamper(),
                                    cutTamper = status.CutTamper(),
                                    podTamper = status.PodTamper()
                                };
                                Logger.logr.Append(Localization.t.au().am() + ToString(false) + Localization.t.av().am() + trackingStatus + Localization.t.aw().am());
                            }
                            else
                            {
                                Logger.logr.Append(Localization.t.x().am() + ToString(false) + Localization.t.ax().am() + resp + Localization.t.ay().am());
                            }
                        }
                        else
                        {
                            Logger.logr.Append(Localization.a.f(Localization.t.az()).am() + ToString(false) + Localization.t.aA().am());
                        }
                        return trackingStatus;
                    }
                    finally
                    {
                        isInitialized = false;
                    }
                }
            });
        }

        /// <summary>
        /// Without the subscription capability, the call returns new SubscriptionInfo(null) and
        /// sends nothing. With it, the call runs SubscribeAsync on the thread pool and blocks on
        /// its Result.
        /// </summary>
        public SubscriptionInfo GetSubscriptionInfo()
        {
            return Info.HasCapability((DeviceInfo.Capability)DeviceInfo.DeviceInformation.SubscriptionDeviceInfo)
                ? Task.Run(() => SubscribeAsync()).Result
                : new SubscriptionInfo(null);
        }

        /// <summary>
        /// Asks the device for subscription info and returns the object decoded from the reply, or
        /// new SubscriptionInfo(null) if there is no usable reply.
        /// </summary>
        public Task<SubscriptionInfo> GetSubscriptionInfoAsync()
        {
            return Task.Run(() =>
            {
                using (var waitEvent = new System.Threading.ManualResetEventSlim(false))
                {
                    isInitialized = true;
                    try
                    {
                        Logger.logr.Append(Localization.t.aB().am() + ToString(false));
                        var message = new DeviceMessages.l(0);
                        var msgtosend = EncryptMessage(message);
                        var resp = SendAndGetResponse(msgtosend, Messages.SubscriptionInfoResponse, waitEvent);
                        // This placeholder is returned unchanged unless the reply casts to
                        // DeviceMessages.m, whose Result() then replaces it.
                        SubscriptionInfo subInfo = new SubscriptionInfo(null);
                        if (resp != null)
                        {
                            var rx = resp as DeviceMessages.m;
                            if (rx != null)
                            {
                                subInfo = rx.Result();
                                Logger.logr.Append(Localization.t.aC().am()+ToString(false)+Localization.t.aD().am()+subInfo.ToJSON() + Localization.t.aE().am());
                            }
                            else
                            {
                                // The reply of the wrong type is logged with the same string-table
                                // entries that GetTrackModeAsync uses in its wrong-type branch.
                                Logger.logr.Append(Localization.t.x().am() + ToString(false) + Localization.t.ax().am() + resp + Localization.t.ay().am());
                            }
                        }
                        else
                        {
                            Logger.logr.Append(Localization.a.f(Localization.t.aF()).am() + ToString(false) + Localization.t.aG().am());
                        }
                        return subInfo;
                    }
                    finally
                    {
                        isInitialized = false;
                    }
                }
            });
        }

        /// <summary>
        /// Blocking wrapper around SetNetworkInfoAsync; it passes all five arguments through
        /// unchanged and waits on Result.
        /// </summary>
        public SetNetworkInfoResponse SetNetworkInfo(NetworkInterface networkInterface, bool disable, 
            string ssid, string password, bool remove)
        {
            return Task.Run(() => SetNetworkInfoAsync(networkInterface, disable, ssid, password, remove)).Result;
        }

        /// <summary>
        /// Sends network settings for one interface and yields the reply object itself, or null
        /// when there is no reply or it has another type.
        /// </summary>
        public Task<SetNetworkInfoResponse> SetNetworkInfoAsync(NetworkInterface networkInterface, bool disable, 
            string ssid, string password, bool remove)
        {
            return Task.Run(() =>
            {
                using (var waitEvent = new System.Threading.ManualResetEventSlim(false))
                {
                    isInitialized = true;
                    try
                    {
                        // Only the SSID's length goes into the log, never the SSID text or the
                        // password. ssid must not be null, because reading Length here would throw
                        // inside the task and fault it.
                        Logger.logr.Append(Localization.t.aH().am() + ToString(false) + Localization.t.aI().am() + networkInterface.ToString() + Localization.t.aJ().am()
                            + disable + Localization.t.aK().am() + ssid.Length + Localization.t.aL().am());
                        // The interface enum is narrowed to a byte. The disable and remove flags,
                        // SSID and password all go into the one command.
                        var message = new DeviceMessages.SetNetworkInfoCommand(0, (byte)networkInterface, disable, ssid, password, remove);
                        var msgtosend = EncryptMessage(message);
                        var resp = SendAndGetResponse(msgtosend, Messages.SetNetworkInfoResponse, waitEvent);
                        // Unlike the other commands here, the fallback is null, so callers of
                        // either SetNetworkInfo variant must check for null.
                        SetNetworkInfoResponse result = null;
                        if (resp != null)
                        {
                            // The response object is cast directly to SetNetworkInfoResponse and
                            // returned as it is, with no separate conversion step.
                            var msg = resp as SetNetworkInfoResponse;
                            if (msg != null)
                            {
                                result = msg;
                                Logger.logr.Append(Localization.t.aM().am() + ToString(false) + Localization.t.aN().am() + result + Localization.t.aO().am());
                            }
                            else
                            {
                                Logger.logr.Append(Localization.t.aP().am() + ToString(false) + Localization.t.aQ().am() + resp + Localization.t.aR().am());
                            }
                        }
                        else
                        {
                            Logger.logr.Append(Localization.a.f(Localization.t.aS()).am() + ToString(false) + Localization.t.aT().am());
                        }
                        return result;
                    }
                    finally
                    {
                        isInitialized = false;
                    }
                }
            });
        }

        /// <summary>
        /// This base implementation is empty, so a Device subclass that does not override Send
        /// transmits nothing. Both the ping in RunConnectionLoop and SendAndWaitForAck go through
        /// it.
        /// </summary>
        protected internal virtual void Send(Message m)
        {
        }

        /// <summary>
        /// Sends a request to the Tracker, and does not return until either a response is obtained, 
        /// or timeout period elapses.
        /// </summary>
        /// <param name="m">Message to send</param>
        /// <returns>True if response within timeout, false otherwise.</returns>
        private bool SendAndWaitForAck(Message m)
        {
            // Message type sent
            var type = m.TypeFromHeader();
            if (DeviceAPI.logProcesses) DeviceAPI.WriteLog(Localization.StringTable.GetString343() + Message.ToString(type) + Localization.StringTable.GetString344() + ToString(false), 
                false, false, false, false, false);

            // A fixed 50 ms pause comes before the ack flags are reset and the message goes out.
            // It adds to the total time the caller waits.
            Thread.Sleep(50);

            // The message we expect to receive from the device
            ackReceived = false;
            // Both flags are reset before Send, so an ack recorded by an earlier exchange can't
            // end this wait early.
            awaitingAck = true;

            // Send it
            Send(m);

            // Wait for the response message
            var timeout = 0;
            // The budget is 20 units polled every 50 ms. Putting-mode messages use 5 units per
            // poll, giving 4 polls (about 200 ms); others use 1 unit, giving 20 polls (about 1000
            // ms). The wait ends early only when ackReceived becomes true or awaitingAck becomes
            // false while the loop sleeps.
            while (!ackReceived && awaitingAck && timeout < 20)
            {
                Thread.Sleep(50);
                if (type == Messages.SetPuttingModeMessage
                    || type == Messages.GetPuttingModeMessage)
                {
                    timeout += 5;
                }
                else
                {
                    timeout += 1;
                }
            }
            if (DeviceAPI.logProcesses) DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString345(),ackReceived), false, false, false, false, false);
            return ackReceived;
        }

        /// <summary>
        /// Keeps one device connected. It sleeps between pings, treats any message seen within 250
        /// ms of a ping as proof of life, and after a lost link or repeated missed pings it closes
        /// the protocol and tries Refresh and Connect again. It runs until the state leaves
        /// Connected and ReFindDevice, or until it gives up.
        /// </summary>
        private void RunConnectionLoop()
        {
            var monik = ToString(false);
            // The isInitialized check stops a second loop from starting, and it also stops the
            // loop from starting while a command exchange holds the flag. The flag is cleared
            // again after the loop ends.
            if (isInitialized)
            {
                DeviceAPI.WriteLog(Localization.StringTable.GetString346() + monik, false, false, false, false, false);
                return;
            }
            else
            {
                isInitialized = true;
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString347(),state_, monik), false, false, false, false, false);
            }

            // In this loop we weed through the state machine loop until the
            // status is supposed to be closed.
            int timer = 8000;
            // There are three counters: timer is the idle time left before the next ping, in ms;
            // nPingRetry counts pings missed in a row; and reFindDevice_nCount counts reconnect
            // rounds. All three reset after a successful ping or reconnect.
            byte nPingRetry = 0;
            int reFindDevice_nCount = 0;
            // The loop runs only while the state is Connected or ReFindDevice, so any
            // StateTransition that leaves both states ends it at the next check.
            while (state_ == State.Connected || state_ == State.ReFindDevice)
            {
                try
                {
                    // First connection, check to see if we can go communicate with the device
                    if (IsStateConnected() && IsTransportOpen())
                    {
                        // The 8000 ms idle period is used up in 50 ms sleeps (160 rounds), and the
                        // state and transport are checked again each round.
                        if (timer > 0)
                        {
                            Thread.Sleep(50);
                            timer -= 50;
                            continue;
                        }
                        // Next, attempt to confirm connection by testing ping
                        int timeout = 250;
                        // messageSeen is cleared just before the ping. Seeing it set within the
                        // wait window counts as the ping being answered.
                        messageSeen = false;
                        Send(new DeviceMessages.PingRequest2());
                        while (timeout > 0 && IsStateConnected() && IsTransportOpen() && !messageSeen)
                        {
                            // i is the elapsed wait in ms: after two sleeps timeout is 150 and i
                            // is 100, so a progress line is logged from then on.
                            var i = 250 - timeout;
                            if (i >= 100)
                            {
                                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString348(),i, messageSeen), false, false, false, false, false);
                            }

                            Thread.Sleep(50);

                            timeout -= 50;
                        }
                        // The state or transport changed during the ping wait, so this path skips
                        // the retry counter and goes straight to error handling.
                        if (!IsStateConnected() || !IsTransportOpen())
                        {
                            // The device has gone away (unplugged or something drastic) so let's reset everything
                            DeviceAPI.WriteLog(Localization.StringTable.GetString349() + string.Format(Localization.StringTable.GetString350(),
                                state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
                            StateTransition(Action.Error, Localization.StringTable.GetString351());
                            CloseProtocol();
                            // If error handling has moved the state to Closed, the loop ends here.
                            // Otherwise continue runs the loop again; since the link is no longer
                            // connected and open, that pass falls through to the reconnect
                            // section.
                            if (state_ == State.Closed) break;
                            continue;
                        }

                        // A seen message restarts the full 8000 ms idle period and clears both
                        // failure counters.
                        if (messageSeen)
                        {
                            if (DeviceAPI.logDeviceDetails) DeviceAPI.WriteLog(Localization.StringTable.GetString352(), false, false, false, false, false);
                            // Normal operation
                            timer = 8000;
                            nPingRetry = 0;
                            reFindDevice_nCount = 0;
                            continue;
                        }
                        else if (++nPingRetry < 15)
                        {
                            // timer is still 0 here, so the next pass pings again after only this
                            // 50 ms pause. The pre-increment gives up on the 15th missed ping in a
                            // row, after 14 retries.
                            DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString353(), nPingRetry), false, false, false, false, false);
                            Thread.Sleep(50);
                            continue;
                        }
                        else
                        {
                            DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString354(),
                                state_, IsTransportOpen(), messageSeen, ToString(false)), false, true, true, false, false);
                            // This path is taken only after repeated missed pings, and it is the
                            // only log call in the loop that passes true for its third and fourth
                            // flags.
                            StateTransition(Action.Error, Localization.StringTable.GetString355());
                            CloseProtocol();
                            if (state_ == State.Closed) break;
                            continue;
                        }
                    }
                    else if (state_ == State.Connected)
                    {
                        // The state says Connected but the transport is not open. The loop reports
                        // an error and closes the protocol, and then, unless the state is now
                        // Closed, falls into the reconnect section below.
                        DeviceAPI.WriteLog(Localization.StringTable.GetString356() + string.Format(Localization.StringTable.GetString350(),
                            state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
                        StateTransition(Action.Error, Localization.StringTable.GetString357());
                        CloseProtocol();
                        if (state_ == State.Closed) break;
                    }

                    // Something happened and we didn't get a successful ping - try to refresh device
                    if (state_ != State.ReFindDevice)
                    {
                        // Reconnecting is tried only from ReFindDevice; in any other state the
                        // loop reports an error and stops rather than retrying.
                        DeviceAPI.WriteLog(Localization.StringTable.GetString358() + string.Format(Localization.StringTable.GetString350(),
                            state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
                        StateTransition(Action.Error, Localization.StringTable.GetString359());
                        break;
                    }
                    else if (reFindDevice_nCount >= 30)
                    {
                        // After 30 reconnect rounds the loop gives up. A round counts whether
                        // Refresh fails or Refresh succeeds but Connect fails.
                        StateTransition(Action.Error, Localization.StringTable.GetString360());
                        break;
                    }

                    DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString361(), state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
                    // Refresh is bounded by refreshTimeoutMs. The state moves to FoundDevice only
                    // on success, and then Connect is tried after a 20 ms pause.
                    if (Refresh(refreshTimeoutMs))
                    {
                        StateTransition(Action.FoundDevice, Localization.StringTable.GetString362());
                        DeviceAPI.WriteLog(Localization.StringTable.GetString363() + ToString(false) + Localization.StringTable.GetString260(), false, false, false, false, false);
                        Thread.Sleep(20);
                        // A successful Connect returns the state to Connected and restarts the
                        // idle timer, so the next ping comes after a full 8000 ms.
                        if (Connect())
                        {
                            StateTransition(Action.Connected, Localization.StringTable.GetString261());
                            DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString262(), reFindDevice_nCount, ToString(false)), false, false, false, false, false);
                            timer = 8000;
                            nPingRetry = 0;
                            reFindDevice_nCount = 0;
                            continue;
                        }
                        else
                        {
                            StateTransition(Action.Error, Localization.StringTable.GetString263());
                            DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString264(), reFindDevice_nCount, ToString(false)), false, false, false, false, false);
                        }
                    }
                    else
                    {
                        DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString265(), reFindDevice_nCount, ToString(false)), false, false, false, false, false);
                        // Each failed Refresh adds 100 ms, so 30 failed rounds add at least 3 s on
                        // top of the time Refresh itself spends.
                        Thread.Sleep(100);
                    }
                    reFindDevice_nCount++;
                }
                catch (Exception ex)
                {
                    // Any exception in a pass is logged and ends the loop. The state is not
                    // changed here, but isInitialized is still cleared below.
                    DeviceAPI.WriteLog(Localization.StringTable.GetString266() + ToString(false) + Localization.StringTable.GetString267() + ex.ToString(), false, false, false, false, false);
                    break;
                }
            }

            DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString268(),state_, monik), false, false, false, false, false);
            // Clearing the flag lets RunConnectionLoop be started again later.
            isInitialized = false;
        }
        
        /// <summary>
        /// Called when data is received from the device.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="ar">Event arguments holding the received message</param>
        internal void OnDataReceived(object sender, Devices.MessageEventArgs ar)
        {
            // Transport chunks do not line up with messages. Bytes are collected in receiveBuffer
            // until at least one whole frame is present.
            var m = ar.GetMessage();

            // Add last received bytes to buffer
            var cbBeg = receiveBuffer.Length;
            // m.Data() is appended whole. Bytes of an unfinished frame stay in receiveBuffer until
            // a later call brings the rest.
            var cbAdded = m.Data().Length;
            receiveBuffer = concat(receiveBuffer, m.Data(), 0);
            var cbEnd = receiveBuffer.Length;

            // Fewer than 6 bytes can't hold a header, so the call logs the counts and waits for
            // more data.
            if (cbEnd < 6)
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString269(), cbBeg, cbAdded, cbEnd), 
                    false, false, false, false, false);
                return;
            }

            // It's possible we got here b/c enough data came back from the device on it's own to satisfy the
            // read without a timeout having to occur.  If there's more than enough data, we're asynch to that
            // aspect anyway.
            while (cbEnd >= 6)
            {
                // Each header gives a type and a payload size, and a frame is 6 + size bytes. With
                // 10 bytes buffered and a size of 8, the frame needs 14 bytes, so the call returns
                // and keeps all 10.
                var stid = Message.TypeFromHeader(receiveBuffer, 0);
                var nsize = Message.SizeFromHeader(receiveBuffer, 0);
                // The sum is computed in long so that a very large size read from the header
                // cannot wrap around and pass the length check.
                if ((long)cbEnd < 6 + (long)nsize)
                {
                    DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString269(), cbBeg, cbAdded, cbEnd), 
                        false, false, false, false, false);
                    return;
                }
                // Only PingResponse counts for this flag; it is used only to decide whether the
                // frame is logged.
                var isPingOrPingResponseMessage = (stid == Messages.PingResponse);

                var isStatusChangedMessage = (stid == Messages.StatusChangedMessage
                                           || stid == Messages.StatusChangedMessageEnc);

                // Frames are logged only when logDirectoryInfo is on. Ping responses also need
                // logDeviceDetails, and status-change messages follow logAssemblies.
                bool show = (DeviceAPI.logDirectoryInfo) ? 
                    ((isPingOrPingResponseMessage && !DeviceAPI.logDeviceDetails) ? 
                        false : (isStatusChangedMessage) ? DeviceAPI.logAssemblies : true) : 
                    false;
                
                if (show) DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString270(),
                    Message.ToString(receiveBuffer), 6 + nsize, cbEnd), false, false, false, false, false);

                Message mTmp = new Message(substr(receiveBuffer, 0, (int)(6 + nsize)));
                cbEnd -= 6 + (int)nsize;
                // The frame is cut from the front and the rest kept. With 20 bytes and a size of
                // 4, a 10-byte frame is removed, 10 bytes remain, and the loop parses another
                // header.
                receiveBuffer = substr(receiveBuffer, 6 + (int)nsize, cbEnd);

                // Frames that arrive while the transport is closed are still removed from the
                // buffer and then dropped, so the next frame stays aligned.
                if (!IsTransportOpen())
                {
                    DeviceAPI.WriteLog(Localization.StringTable.GetString271()+mTmp.ToString()+Localization.StringTable.GetString272(), false, false, false, false, false);
                    continue;
                }

                // Encryption is read from the header type. A frame that fails to decrypt is logged
                // and skipped, and the loop goes on to the next one.
                bool encrypted = Message.IsEncrypted(stid);
                if (encrypted)
                {
                    mTmp = DecryptMessage(mTmp);
                    if (mTmp == null)
                    {
                        DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString273(), mTmp), false, false, false, false, false);
                        continue;
                    }
                }

                try
                {
                    // Check messages returned
                    HandleMessage(mTmp, encrypted);
                }
                catch (Exception ex)
                {
                    // An exception from HandleMessage is logged and does not stop the loop, so the
                    // remaining buffered frames are still handled.
                    DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString274(), ex), false, false, false, false, false);
                }
            }
        }

        /// <summary>
        /// For messages which are encrypted, including all tracker command responses.
        /// </summary>
        /// <param name="msg">Unencrypted message to be encrypted</param>
        /// <returns>Encrypted message</returns>
        public Message EncryptMessage(Message msg)
        {
            // EncryptMessage returns null when there is no host public key, when the message is
            // already encrypted, when its size is 0, or when the encrypted body is shorter than
            // the plain body.
            if (hostPublicKey == null || hostPublicKey.Length == 0)
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString275(), msg), false, false, false, false, false);
                return null;
            }

            if (msg.IsEncrypted())
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString276(), msg), false, false, false, false, false);
                return null;
            }

            var sz = msg.SizeFromHeader();
            if (sz == 0)
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString277(), msg), false, false, false, false, false);
                return null;
            }

            var data = msg.Data();
            // Encryption starts at byte 6, so the header is never encrypted; only the payload is
            // passed to EncryptGCQ with the host public key.
            var encData = keyAgreement.EncryptGCQ(hostPublicKey, data, 6, -1);
            var sz1 = encData.Length;
            if (sz1 < sz)
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString278(), sz, sz1), false, false, false, false, false);
                return null;
            }

            // When the encrypted body is longer, a new Message of the same type and the new size
            // is allocated. With sz 20 and sz1 48, the result has a 48-byte payload after its
            // 6-byte header. When the sizes are equal, msg itself is kept.
            if (sz1 > sz)
            {
                msg = new Message(msg.TypeFromHeader(), (uint)sz1);
                data = msg.Data();
            }
            // The header is marked as encrypted before the body is copied in at offset 6, so
            // DecryptMessage will accept the message later.
            msg.SetEncrypted();
            Buffer.BlockCopy(encData, 0, data, 6, sz1);

            return msg;
        }

        /// <summary>
        /// Compares a1 from start1 to its end with a2 from start2 to its end. Both tails must have
        /// the same length and the same bytes: [1,2,3] from 1 against [2,3] from 0 gives true.
        /// </summary>
        public static bool CompareArrays(byte[] a1, int start1, byte[] a2, int start2 = 0)
        {
            var len1 = a1.Length - start1;
            var len2 = a2.Length - start2;

            // Tails of different lengths are rejected before any bytes are compared, so a prefix
            // match alone never returns true.
            if (len1 != len2) return false;

            var i = start1;
            var j = start2;
            while (i < a1.Length && j < a2.Length)
            {
                if (a1[i++] != a2[j++]) return false;
            }
            return true;
        }

        /// <summary>
        /// For messages which are encrypted, including all tracker command responses.
        /// </summary>
        /// <param name="msg">Encrypted message to be decrypted.</param>
        /// <returns>Decrypted message</returns>
        public Message DecryptMessage(Message msg)
        {
            // DecryptMessage mirrors EncryptMessage. It returns null when there is no host public
            // key, when the message is not marked encrypted, when its size is 0, or when the
            // decrypted body is longer than the encrypted one.
            if (hostPublicKey == null || hostPublicKey.Length == 0)
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString279(), msg), false, false, false, false, false);
                return null;
            }

            if (!msg.IsEncrypted())
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString280(), msg), false, false, false, false, false);
                return null;
            }

            var sz = msg.SizeFromHeader();
            if (sz == 0)
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString281(), msg), false, false, false, false, false);
                return null;
            }

            var data = msg.Data();
            // Exactly the header's size in bytes, starting after the 6-byte header, is passed to
            // DecryptGCQ.
            var encData = keyAgreement.DecryptGCQ(hostPublicKey, data, 6, (int)sz);
            var sz1 = encData.Length;
            if (sz1 > sz)
            {
                DeviceAPI.WriteLog(string.Format(Localization.StringTable.GetString282(), msg, sz, sz1), false, false, false, false, false);
                return null;
            }

            // A shorter plain body gets a new Message of the same type sized to fit. With sz 48
            // and sz1 20, the result's payload is 20 bytes.
            if (sz1 < sz)
            {
                msg = new Message(msg.TypeFromHeader(), (uint)sz1);
                data = msg.Data();
            }
            // The encrypted mark is cleared before the plain body is copied in at offset 6, so the
            // type later passed to HandleMessage no longer reads as encrypted.
            msg.ClearEncrypted();
            Buffer.BlockCopy(encData, 0, data, 6, sz1);

            return msg;
        }
    }

}
