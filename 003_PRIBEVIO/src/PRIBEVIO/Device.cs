/*
 * Base for a connected device object: it keeps the DeviceInfo given at construction, exposes its
 * fields as read-only pass-through properties, and publishes ten events whose handler lists are
 * changed without locks through a compare-and-swap loop. Protected CallOn helpers read those
 * handler fields directly and invoke them only when state_ matches the event: Connected for data,
 * status, assert and connect events, and Closed or ReFindDevice for disconnect. Each helper logs,
 * runs the handlers, and turns any handler exception into a new Exception carrying the original
 * text. Volatile flags, lock objects, receive and key buffers, and message data objects make up
 * the per-instance state. The finalizer runs a Disconnect transition and then CloseProtocol.
 */
using PRIBEVIO.Messaging;
using Localization;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace PRIBEVIO
{
    public abstract partial class Device : IComparable
    {
        #region CLASS_MEMBERS
        /// <summary>
        /// Timeout in milliseconds taken from the constructor, 5000 unless the subclass passes
        /// another value; readonly, so it is fixed for the object's lifetime.
        /// </summary>
        private readonly int refreshTimeoutMs;

        // Devce Info
        private DeviceInfo deviceInfo = new DeviceInfo();
        /// <summary>
        /// Every pass-through property below reads through this getter, so they all reflect the one
        /// DeviceInfo object. Only the constructor assigns it through the private setter.
        /// </summary>
        public DeviceInfo Info
        {
            get { return deviceInfo; }
            private set { deviceInfo = value; }
        }

        #region PUBLIC
        // Events
        private EventHandler<BallLaunchArgs> ballLaunchHandler;
        /// <summary>
        /// Each field holds the combined delegate list for one public event, or null when nobody is
        /// subscribed. The CallOn helpers test and invoke these fields directly instead of going
        /// through the events.
        /// </summary>
        private EventHandler<PuttBallLaunchArgs> puttBallLaunchHandler;
        private EventHandler<PuttBallDataArgs> puttBallDataHandler;
        private EventHandler<SpinDataArgs> spinDataHandler;
        private EventHandler<ClubDataArgs> clubDataHandler;
        private EventHandler<PuttDownSwingDataArgs> puttDownSwingDataHandler;
        private EventHandler<EventArgs> connectHandler;
        private EventHandler<EventArgs> disconnectHandler;
        private EventHandler<StatusDataArgs> statusDataHandler;
        private EventHandler<DeviceAssertDataArgs> deviceAssertDataHandler;

        // Fired to user on OnBallLaunch() method
        public event EventHandler<BallLaunchArgs> OnBallLaunch
        {
            // Lock-free subscribe: combine the last value read with the new handler, then
            // CompareExchange stores the result only if the field still equals that value. If
            // another thread changed it in between, CompareExchange returns the newer list, which
            // differs from tempHandler, so the loop rebuilds from it. For example, two threads
            // adding A and B at once each build a one-item list; one store wins, and the loser
            // retries and builds the combined list of both handlers.
            add { EventHandler<BallLaunchArgs> handler = ballLaunchHandler; EventHandler<BallLaunchArgs> tempHandler; do { tempHandler = handler; EventHandler<BallLaunchArgs> newHandler = (EventHandler<BallLaunchArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref ballLaunchHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            // Delegate.Remove returns null once the last handler is removed, so the field goes
            // back to null and the CallOn helper then logs that no method is set. Removing a
            // handler that was never added returns the same list, the exchange succeeds on the
            // first pass, and nothing changes.
            remove { EventHandler<BallLaunchArgs> handler = ballLaunchHandler; EventHandler<BallLaunchArgs> tempHandler; do { tempHandler = handler; EventHandler<BallLaunchArgs> newHandler = (EventHandler<BallLaunchArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref ballLaunchHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        /// <summary>
        /// Same compare-and-swap add and remove as OnBallLaunch, over puttBallLaunchHandler; the
        /// remaining events below repeat the pattern with their own backing fields.
        /// </summary>
        public event EventHandler<PuttBallLaunchArgs> OnPuttBallLaunch
        {
            add { EventHandler<PuttBallLaunchArgs> handler = puttBallLaunchHandler; EventHandler<PuttBallLaunchArgs> tempHandler; do { tempHandler = handler; EventHandler<PuttBallLaunchArgs> newHandler = (EventHandler<PuttBallLaunchArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref puttBallLaunchHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<PuttBallLaunchArgs> handler = puttBallLaunchHandler; EventHandler<PuttBallLaunchArgs> tempHandler; do { tempHandler = handler; EventHandler<PuttBallLaunchArgs> newHandler = (EventHandler<PuttBallLaunchArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref puttBallLaunchHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        public event EventHandler<PuttBallDataArgs> OnPuttBallData
        {
            add { EventHandler<PuttBallDataArgs> handler = puttBallDataHandler; EventHandler<PuttBallDataArgs> tempHandler; do { tempHandler = handler; EventHandler<PuttBallDataArgs> newHandler = (EventHandler<PuttBallDataArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref puttBallDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<PuttBallDataArgs> handler = puttBallDataHandler; EventHandler<PuttBallDataArgs> tempHandler; do { tempHandler = handler; EventHandler<PuttBallDataArgs> newHandler = (EventHandler<PuttBallDataArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref puttBallDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        public event EventHandler<SpinDataArgs> OnSpinData
        {
            add { EventHandler<SpinDataArgs> handler = spinDataHandler; EventHandler<SpinDataArgs> tempHandler; do { tempHandler = handler; EventHandler<SpinDataArgs> newHandler = (EventHandler<SpinDataArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref spinDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<SpinDataArgs> handler = spinDataHandler; EventHandler<SpinDataArgs> tempHandler; do { tempHandler = handler; EventHandler<SpinDataArgs> newHandler = (EventHandler<SpinDataArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref spinDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        public event EventHandler<ClubDataArgs> OnClubData
        {
            add { EventHandler<ClubDataArgs> handler = clubDataHandler; EventHandler<ClubDataArgs> tempHandler; do { tempHandler = handler; EventHandler<ClubDataArgs> newHandler = (EventHandler<ClubDataArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref clubDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<ClubDataArgs> handler = clubDataHandler; EventHandler<ClubDataArgs> tempHandler; do { tempHandler = handler; EventHandler<ClubDataArgs> newHandler = (EventHandler<ClubDataArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref clubDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        public event EventHandler<PuttDownSwingDataArgs> OnPuttDownSwingData
        {
            add { EventHandler<PuttDownSwingDataArgs> handler = puttDownSwingDataHandler; EventHandler<PuttDownSwingDataArgs> tempHandler; do { tempHandler = handler; EventHandler<PuttDownSwingDataArgs> newHandler = (EventHandler<PuttDownSwingDataArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref puttDownSwingDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<PuttDownSwingDataArgs> handler = puttDownSwingDataHandler; EventHandler<PuttDownSwingDataArgs> tempHandler; do { tempHandler = handler; EventHandler<PuttDownSwingDataArgs> newHandler = (EventHandler<PuttDownSwingDataArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref puttDownSwingDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        /// <summary>
        /// Unlike the data events, CallOnConnect hands these handlers to the thread pool, so
        /// subscribers run on a different thread from the one that raised the event.
        /// </summary>
        public event EventHandler<EventArgs> OnConnect
        {
            add { EventHandler<EventArgs> handler = connectHandler; EventHandler<EventArgs> tempHandler; do { tempHandler = handler; EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref connectHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<EventArgs> handler = connectHandler; EventHandler<EventArgs> tempHandler; do { tempHandler = handler; EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref connectHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        /// <summary>
        /// Raised only while the state is Closed or ReFindDevice, and the arguments passed in must
        /// be DisconnectDataArgs for the Reconnect value to be read.
        /// </summary>
        public event EventHandler<EventArgs> OnDisconnect
        {
            add { EventHandler<EventArgs> handler = disconnectHandler; EventHandler<EventArgs> tempHandler; do { tempHandler = handler; EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref disconnectHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<EventArgs> handler = disconnectHandler; EventHandler<EventArgs> tempHandler; do { tempHandler = handler; EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref disconnectHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        /// <summary>
        /// Status handlers are logged only when both logDeviceInfo and logAssemblies are set, which
        /// keeps frequent status updates out of the log by default.
        /// </summary>
        public event EventHandler<StatusDataArgs> OnStatusData
        {
            add { EventHandler<StatusDataArgs> handler = statusDataHandler; EventHandler<StatusDataArgs> tempHandler; do { tempHandler = handler; EventHandler<StatusDataArgs> newHandler = (EventHandler<StatusDataArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref statusDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<StatusDataArgs> handler = statusDataHandler; EventHandler<StatusDataArgs> tempHandler; do { tempHandler = handler; EventHandler<StatusDataArgs> newHandler = (EventHandler<StatusDataArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref statusDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }
        /// <summary>
        /// Assert handlers are logged before and after every call, whatever the logging flags say.
        /// </summary>
        public event EventHandler<DeviceAssertDataArgs> OnDeviceAssertData
        {
            add { EventHandler<DeviceAssertDataArgs> handler = deviceAssertDataHandler; EventHandler<DeviceAssertDataArgs> tempHandler; do { tempHandler = handler; EventHandler<DeviceAssertDataArgs> newHandler = (EventHandler<DeviceAssertDataArgs>)Delegate.Combine(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref deviceAssertDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
            remove { EventHandler<DeviceAssertDataArgs> handler = deviceAssertDataHandler; EventHandler<DeviceAssertDataArgs> tempHandler; do { tempHandler = handler; EventHandler<DeviceAssertDataArgs> newHandler = (EventHandler<DeviceAssertDataArgs>)Delegate.Remove(tempHandler, value); handler = System.Threading.Interlocked.CompareExchange(ref deviceAssertDataHandler, newHandler, tempHandler); } while (handler != tempHandler); }
        }

        //--------------------------------------------------------------------------
        public string Name { get { return Info.Name; } }
        /// <summary>
        /// Like Name, each getter reads Info on every call. If the constructor was given a null
        /// DeviceInfo, each of these throws NullReferenceException.
        /// </summary>
        public string Serial { get { return Info.Serial; } }
        public string Model { get { return Info.Model; } }
        public string ModelVariant { get { return Info.ModelVariant; } }
        /// <summary>
        /// The type is the nested DeviceInfo.DeviceTypes enum, not a type declared in this class.
        /// </summary>
        public DeviceInfo.DeviceTypes DeviceType { get { return Info.DeviceType; } }
        public string Date { get { return Info.Date; } }
        public string Firmware { get { return Info.Firmware; } }
        public string FirmwareLong { get { return Info.FirmwareLong; } }
        public string Hardware { get { return Info.Hardware; } }
        public string Locale { get { return Info.Locale; } }
        /// <summary>
        /// The connection type is copied from Info; nothing in this class sets it.
        /// </summary>
        public ConnectionType ConnectionType { get { return Info.ConnectionType; } }

        /// <summary>
        /// Callers must handle null. The stored keyExchange is returned only when LicenseAPI
        /// reports that the offline app key is managed for the aggregator's session tag; otherwise
        /// null comes back even if a key exchange is stored.
        /// </summary>
        public DeviceKeyExchange DeviceKeyExchange
        {
            // The license check and one log line run on every read, so callers that need the value
            // repeatedly should keep it in a local.
            get
            {
                if (LicenseAPI.IsOfflineAppKeyManaged(global::Devices.DeviceAggregator.SessionTag))
                {
                    DeviceAPI.WriteLog(StringTable.GetString281(), false, false, false, false, false);
                    return keyExchange;
                }

                DeviceAPI.WriteLog(StringTable.GetString282(), false, false, false, false, false);
                return null;
            }
            // Writes the same keyExchange field that the getter returns.
            private set { keyExchange = value; }
        }
        /// <summary>
        /// One EC Diffie-Hellman agreement object per device, created with the instance. It is
        /// internal, so code elsewhere in the assembly can reach it.
        /// </summary>
        internal KeyExchangeAndAesWrapper.EcDiffieHellman keyAgreement = new KeyExchangeAndAesWrapper.EcDiffieHellman();
        #endregion PUBLIC

        #region STATE

        /// <summary>
        /// Static, so a single counter is shared by every Device instance; uniqueId below belongs
        /// to each object separately.
        /// </summary>
        internal static int instanceCount;
        internal int uniqueId;

        /// <summary>
        /// Subclasses implement Refresh. The 5000 ms default applies only when a caller passes no
        /// timeout. A device class without a transport of its own (005's test devices, written
        /// against an SDK where this was not abstract) finds nothing.
        /// </summary>
        virtual protected bool Refresh(int timeoutms = 5000)
        {
            // The base version finds nothing and returns false. Callers treat false as a failed
            // refresh, so a subclass that does not override this never reports success.
            return false;
        }

        /// <summary>
        /// Three separate monitors, so that connecting, closing and event work can each be
        /// serialized without blocking the others. They are readonly so the object being locked on
        /// never changes.
        /// </summary>
        private readonly object connectLock = new object();
        private readonly object closeLock = new object();
        private readonly object eventLock = new object();
        /// <summary>
        /// DateTime.MinValue marks a device that has not been seen yet; a time since last seen
        /// measured from it gives a huge span, not a small one.
        /// </summary>
        private DateTime lastSeen = DateTime.MinValue;
        private DeviceStateTracker connectionWorker;

        // |state_| can be accessed on multiple threads, so prefer setting it with StateTransition().
        protected Device.State state_;
        /// <summary>
        /// Holds the state before the latest transition, so code can compare where a transition
        /// came from.
        /// </summary>
        protected Device.State prevState_;

        private volatile bool refreshPending;
        /// <summary>
        /// ackReceived, awaitingAck, messageSeen, isVersionChecked and rightHanded start true.
        /// Every other flag starts false.
        /// </summary>
        private volatile bool ackReceived = true;
        private volatile bool awaitingAck = true;
        private volatile bool messageSeen = true;
        private volatile bool isVersionChecked = true;
        private volatile bool rightHanded = true;
        /// <summary>
        /// volatile makes each read see the latest write from any thread, but a read followed by a
        /// write, such as a toggle, is still two separate steps.
        /// </summary>
        private volatile bool ballAndClubMode;
        private volatile bool isReconnecting;
        private volatile bool clubModeSet;
        private volatile bool isStarted;
        protected internal volatile bool isInitialized;
        private volatile bool isTracking;
        private volatile bool isBallDetected;
        /// <summary>
        /// C# allows volatile on float and uint because both are 32-bit and are read and written in
        /// a single step.
        /// </summary>
        private volatile float pollingRate;
        private volatile uint resetResult;
        /// <summary>
        /// Attempt limit, starting at 2.
        /// </summary>
        private volatile uint maxAttempts = 2u;

        /// <summary>
        /// With a 20 ms poll step, waiting the 8000 ms default timeout takes 8000 / 20 = 400 polls.
        /// </summary>
        private const int PollIntervalMs = 20;
        private const int DefaultTimeoutMs = 8000;  // in milliseconds
        private const int ShortDelayMs = 50;
        private const int MediumDelayMs = 100;
        private const int LongDelayMs = 250;
        private const int RetryDelayMs = 15;

        // Helper function to call user's subscribed callback methods
        protected virtual void CallOnBallLaunch(BallLaunchArgs e)
        {
            // Launch data that arrives in any state other than Connected is logged and dropped,
            // not queued for later.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnBallLaunch() method.", false, false, false, false, false);
                return;
            }

            // Having no subscriber is not an error: the event is logged and skipped.
            if (ballLaunchHandler == null)
            {
                DeviceAPI.WriteLog("The device's state is Connected but the user's OnBallLaunch() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Calling user's OnBallLaunch() method.", false, false, false, false, false);
                }

                // Runs synchronously on the caller's thread; a multicast delegate calls its
                // handlers in subscription order, and a throwing handler stops the ones after it.
                ballLaunchHandler(this, e);
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Finished calling user's OnBallLaunch() method.", false, false, false, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnBallLaunch() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                // The new Exception's message contains ex.ToString(), so the original text and
                // stack trace survive as a string but the original exception type is not kept;
                // callers can only catch Exception.
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnSpinData(SpinDataArgs e)
        {
            // Same Connected gate, null check, logging and rethrow as CallOnBallLaunch, for spin
            // data.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnSpinData() method.", false, false, false, false, false);
                return;
            }

            if (spinDataHandler == null)
            {
                DeviceAPI.WriteLog($"The device's state is Connected but the user's OnSpinData() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Calling user's OnSpinData() method.", false, false, false, false, false);
                }

                spinDataHandler(this, e);

                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Finished calling user's OnSpinData() method.", false, false, false, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnSpinData() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnClubData(ClubDataArgs e)
        {
            // Same gate and rethrow pattern as the other data helpers, for club data.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnClubData() method.", false, false, false, false, false);
                return;
            }

            if (clubDataHandler == null)
            {
                DeviceAPI.WriteLog($"The device's state is Connected but the user's onClubData() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Calling user's OnClubData() method.", false, false, false, false, false);
                }

                clubDataHandler(this, e);

                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Finished calling user's OnClubData() method.", false, false, false, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnClubData() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnConnect(EventArgs e)
        {
            // OnConnect fires only once the state is already Connected, so a state transition has
            // to happen before this call.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnConnect() method.", false, false, true, false, false);
                return;
            }

            if (connectHandler == null)
            {
                DeviceAPI.WriteLog("The device's state is Connected but the user's OnConnect() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Calling asyncronous user's OnConnect() method for " + ToString(false) + " ..", false, false, true, false, false);
                }

                // Task.Run returns at once, so the "Finished" log below means the handler was
                // scheduled, not that it has finished. The catch here covers logging and
                // scheduling; any exception thrown by the handler itself stays with the returned
                // task.
                Task.Run(() => connectHandler(this, e)).ConfigureAwait(false);
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog("Finished calling async user's OnConnect() method for " + ToString(false) + " ..", false, false, true, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnConnect() method for " + ToString(false) + " .." + ex;
                DeviceAPI.WriteLog(msg, false, false, true, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnDisconnect(EventArgs e)
        {
            // The reverse of the other gates: disconnect is reported only in Closed or
            // ReFindDevice, the states a device reaches after it stops being Connected.
            if (state_ != Device.State.Closed && state_ != Device.State.ReFindDevice)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnDisconnect() method.", false, false, false, false, false);
                return;
            }

            if (disconnectHandler == null)
            {
                DeviceAPI.WriteLog("The device's state is Disconnected but the user's OnDisconnect() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                // If e is not DisconnectDataArgs, the as cast gives null and reading Data throws;
                // the catch below then wraps that like any handler failure.
                var reconnect = (e as DisconnectDataArgs).Data.Reconnect;
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Calling asyncronous user's OnDisconnect().  Reconnect = {reconnect} for " + ToString(false), false, false, true, false, false);
                }

                // Invoked directly on the calling thread; unlike CallOnConnect, it is not handed
                // to a task.
                disconnectHandler(this, e);
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Finished calling async user's OnDisconnect().  Reconnect = {reconnect} for " + ToString(false), false, false, true, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnDisconnect() method.  " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnStatusData(StatusDataArgs e)
        {
            // Status data is subject to the same Connected gate as the hit data.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"Device.CallOnStatusData - The device's state is {state_}, can't call user's OnStatusData() method.", false, false, false, false, false);
                return;
            }

            if (statusDataHandler == null)
            {
                DeviceAPI.WriteLog($"Device.CallOnStatusData - The device's state is Connected but the user's OnStatusData() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                // Both flags have to be on, so turning on logDeviceInfo alone does not log status
                // calls.
                if (DeviceAPI.logDeviceInfo && DeviceAPI.logAssemblies)
                {
                    DeviceAPI.WriteLog("Device.CallOnStatusData - Calling user's OnStatusData() method.", false, false, false, false, false);
                }

                statusDataHandler(this, e);
                if (DeviceAPI.logDeviceInfo && DeviceAPI.logAssemblies)
                {
                    DeviceAPI.WriteLog("Device.CallOnStatusData - Finished calling user's OnStatusData() method.", false, false, false, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnStatusData() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnDeviceAssertData(DeviceAssertDataArgs e)
        {
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's onDeviceAssertData() method.", false, false, false, false, false);
                return;
            }

            if (deviceAssertDataHandler == null)
            {
                DeviceAPI.WriteLog($"The device's state is Connected but the user's onDeviceAssertData() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                // Unlike the other helpers, these log lines do not depend on logDeviceInfo.
                DeviceAPI.WriteLog("Calling user's OnDeviceAssert() method.", false, false, false, false, false);
                deviceAssertDataHandler(this, e);
                DeviceAPI.WriteLog("Finished calling user's OnDeviceAssert() method.", false, false, false, false, false);
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnDeviceAssert() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnPuttBallLaunch(PuttBallLaunchArgs e)
        {
            // Same Connected gate and rethrow pattern, for putt launch data.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnPuttLaunch() method.", false, false, false, false, false);
                return;
            }

            if (puttBallLaunchHandler == null)
            {
                DeviceAPI.WriteLog($"The device's state is Connected but the user's onPuttBallLaunch() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Calling user's OnPuttLaunch() method.", false, false, false, false, false);
                }

                puttBallLaunchHandler(this, e);
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Finished calling user's OnPuttLaunch() method.", false, false, false, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnPuttBallLaunch() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnPuttBallData(PuttBallDataArgs e)
        {
            // Same pattern again, for putt ball data.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnPuttBallData() method.", false, false, false, false, false);
                return;
            }

            if (puttBallDataHandler == null)
            {
                DeviceAPI.WriteLog($"The device's state is Connected but the user's OnPuttBallData() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Calling user's OnPuttBallData() method.", false, false, false, false, false);
                }

                puttBallDataHandler(this, e);

                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Finished calling user's OnPuttBallData() method.", false, false, false, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnPuttBallData() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        protected virtual void CallOnPuttDownSwingData(PuttDownSwingDataArgs e)
        {
            // Same pattern again, for putt downswing data.
            if (state_ != Device.State.Connected)
            {
                DeviceAPI.WriteLog($"The device's state is {state_}, can't call user's OnPuttDownswingData() method.", false, false, false, false, false);
                return;
            }

            if (puttDownSwingDataHandler == null)
            {
                DeviceAPI.WriteLog($"The device's state is Connected but the user's OnPuttDownswingData() method is null.", false, false, false, false, false);
                return;
            }

            try
            {
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Calling user's OnPuttDownswingData() method.", false, false, false, false, false);
                }

                puttDownSwingDataHandler(this, e);
                if (DeviceAPI.logDeviceInfo)
                {
                    DeviceAPI.WriteLog($"Finished calling user's OnPuttDownswingData() method.", false, false, false, false, false);
                }
            }
            catch (Exception ex)
            {
                var msg = "An exception occurred while calling the user's OnPuttDownswingData() method. " + ex;
                DeviceAPI.WriteLog(msg, false, false, false, false, false);
                throw new Exception(msg);
            }
        }
        #endregion STATE

        #region ALTIMETER_DATA 
        /// <summary>
        /// altimeterData starts as null, while receivedAltimeterData is allocated up front and can
        /// be read without a null check.
        /// </summary>
        private AltimeterData altimeterData;
        private AltimeterData receivedAltimeterData = new AltimeterData();
        #endregion ALTIMETER_DATA

        #region HIT_DATA 
        /// <summary>
        /// Received bytes not yet cut into whole frames. It starts empty; OnDataReceived appends
        /// each chunk and takes complete frames off its front.
        /// </summary>
        private byte[] receiveBuffer = new byte[0];
        /// <summary>
        /// Stays null until a host public key is assigned.
        /// </summary>
        private byte[] hostPublicKey;
        /// <summary>
        /// Backing field for the DeviceKeyExchange property; the getter may hide it behind the
        /// license check.
        /// </summary>
        private DeviceKeyExchange keyExchange;
        /// <summary>
        /// volatile on a reference makes a newly assigned BallLaunch visible to other threads, but
        /// it does not synchronize changes to the fields of the object itself.
        /// </summary>
        private volatile BallLaunch currentBallLaunch = new BallLaunch();
        #endregion HIT_DATA

        #region Start End Signals
        /// <summary>
        /// Both hit zone fields start as null.
        /// </summary>
        private HitZoneData lastHitZone;
        private HitZoneData hitZoneResponse;
        #endregion Start End Signals

        #region  VERSION_DATA
        /// <summary>
        /// Version, status, tracking and time data objects are allocated with the instance, so
        /// reading them never meets null before the first message.
        /// </summary>
        private PRIBEVIO.Messaging.VersionData versionData = new PRIBEVIO.Messaging.VersionData();
        #endregion VERSION_DATA

        private StatusData statusData = new StatusData();
        private TrackingStatus trackingStatus = new TrackingStatus();
        private DeviceTimeData deviceTime = new DeviceTimeData();

        #region Guid

        // Process internal Id
        protected System.Guid Guid = System.Guid.NewGuid();

        #endregion Guid

        #region Sleep Mode

        // To save sleep mode response from device 
        private Messaging.SetSleepModeResponseResult sleepModeResult;
        /// <summary>
        /// Starts as the enum's default value until a sleep mode is stored.
        /// </summary>
        private Messaging.SleepMode sleepMode;

        #endregion Sleep Mode
        #endregion CLASS_MEMBERS

        #region Constructor/Destructor

        /// <summary>
        /// The class is abstract, so only a subclass constructor reaches this one. info is stored
        /// as given, without a null check, and timeoutms defaults to 5000.
        /// </summary>
        public Device(DeviceInfo info, int timeoutms = 5000)
        {
            Info = info;
            refreshTimeoutMs = timeoutms;
        }
        //ensure closed in destructor
        ~Device()
        {
            // Runs on the finalizer thread. The log line appears only when the state is neither
            // Created nor Closed, but the Disconnect transition and CloseProtocol below run every
            // time.
            if (state_ != State.Created && state_ != State.Closed)
            {
                DeviceAPI.WriteLog(string.Format("Device ({0}) deconstructing {1} without closing first! Closing now.ToString(false)", state_, ToString(false)), false, false, false, false, false);
            }
            // The state is moved to Disconnect first and the protocol is closed after it; an
            // exception escaping a finalizer ends the process under .NET.
            StateTransition(Device.Action.Disconnect, StringTable.GetString230());
            CloseProtocol();
        }

        #endregion

        #region Messaging with Device
        // Internal Dictionary to store TaskCompletionSource results to return custom results from Device -> Host -> API(c#)
        private Dictionary<Messages, TaskCompletionSource<object>> pendingResponses = new Dictionary<Messages, TaskCompletionSource<object>>();
        #endregion Messaging with Device
    }
}
