// The one send-and-wait helper and the names that call it (WriteAsync,
// SendAndGetResponse, Transport.WriteAsync/WriteAsyncForResponse, SendRequestWaitForResponseAsync),
// EmitActionResult, and the small members the other parts read.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DeviceMessages2;
using PRIBEVIO.Messaging;

namespace PRIBEVIO
{
    public abstract partial class Device : IComparable
    {
        /// <summary>Licence states a device reports with its version.</summary>
        internal enum LicenseTypes : uint
        {
            LicenseValid = 0,
            LicenseMissing = 1,
            LicenseExpired = 2,
            LicenseCorrupt = 3
        }

        /// <summary>Reply type of a request the device refused.</summary>
        internal const int RequestRCDenied = 2;

        /// <summary>Per-instance number shown by ToString; set by the transports.</summary>
        internal int age;

        /// <summary>How long a request waits for its reply when the caller gives no timeout.</summary>
        internal int ResponseTimeoutMs = 5000;

        private MessageTransport transport;

        /// <summary>The device's byte channel as the connect code uses it.</summary>
        internal MessageTransport Transport
        {
            get { return transport ?? (transport = new MessageTransport(this)); }
        }

        /// <summary>
        /// Hands a decoded reply to the request waiting for its type, if any. Called by
        /// HandleMessage with the value it made of the message.
        /// </summary>
        internal void EmitActionResult(Messages type, object result)
        {
            if (TryTakePendingResponse(type, out TaskCompletionSource<object> completion) && completion != null)
            {
                completion.TrySetResult(result);
            }
        }

        /// <summary>
        /// The send-and-wait helper: registers a waiter for the reply type, sends the request and
        /// returns what HandleMessage emits for that reply. A reply type of InvalidMessage sends
        /// without waiting. Throws TimeoutException when no reply comes in time.
        /// </summary>
        internal async Task<T> SendRequestWaitForResponseAsync<T>(Message request, Messages responseType, Task timeout = null)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (responseType == Messages.InvalidMessage)
            {
                Send(request);
                return default(T);
            }
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            RegisterPendingResponse(responseType, completion);
            Send(request);
            Task finished = await Task.WhenAny(completion.Task, timeout ?? Task.Delay(ResponseTimeoutMs)).ConfigureAwait(false);
            if (finished != completion.Task)
            {
                TryTakePendingResponse(responseType, out _);
                throw new TimeoutException("No " + Message.ToString(responseType) + " from " + ToString(false));
            }
            object value = await completion.Task.ConfigureAwait(false);
            return value is T typed ? typed : default(T);
        }

        /// <summary>Sends a typed request and returns its typed reply.</summary>
        internal async Task<TResponse> WriteAsync<TResponse>(DeviceRequest<TResponse> request, Task timeout = null)
        {
            object value = await SendRequestWaitForResponseAsync<object>(request.GetMessage(), request.ResponseType, timeout).ConfigureAwait(false);
            return request.ToResponse(value);
        }

        private readonly Dictionary<Messages, RawWaiter> rawWaiters = new Dictionary<Messages, RawWaiter>();

        private sealed class RawWaiter
        {
            internal ManualResetEventSlim Signal;
            internal Message Reply;
        }

        /// <summary>
        /// The blocking form DeviceBase uses: sends m and waits on waitEvent until a message of
        /// the expected type arrives, then returns it as its typed class (null on timeout).
        /// </summary>
        private Message SendAndGetResponse(Message m, Messages expected, ManualResetEventSlim waitEvent)
        {
            if (m == null)
            {
                return null;
            }
            var waiter = new RawWaiter { Signal = waitEvent };
            lock (rawWaiters)
            {
                rawWaiters[expected] = waiter;
            }
            try
            {
                Send(m);
                waitEvent.Wait(ResponseTimeoutMs);
                return waiter.Reply;
            }
            finally
            {
                lock (rawWaiters)
                {
                    if (rawWaiters.TryGetValue(expected, out RawWaiter current) && current == waiter)
                    {
                        rawWaiters.Remove(expected);
                    }
                }
            }
        }

        /// <summary>Called by HandleMessage for every message: completes a SendAndGetResponse waiter.</summary>
        private void OfferRawResponse(Message msg)
        {
            Messages type = msg.TypeFromHeader();
            RawWaiter waiter;
            lock (rawWaiters)
            {
                if (!rawWaiters.TryGetValue(type, out waiter))
                {
                    return;
                }
                rawWaiters.Remove(type);
            }
            waiter.Reply = DeviceMessages.DeviceBaseMessages.Typed(msg);
            waiter.Signal.Set();
        }

        /// <summary>Raises the status event with the current status (after a status message).</summary>
        private void OnStatusChanged()
        {
            CallOnStatusData(new StatusDataArgs(statusData));
        }

        /// <summary>
        /// Pushes the host's view of the club mode to the device, for firmware that does not
        /// keep it in step with its status itself.
        /// </summary>
        private async Task SyncStatus()
        {
            try
            {
                await SetClubModeAsync(ballAndClubMode).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog("SyncStatus failed: " + ex.Message, false, false, false, false, false);
            }
        }

        private static string SleepModeName(SleepMode mode)
        {
            return mode.ToString();
        }

        /// <summary>
        /// The byte channel of a device: raw writes go through the device's Send, requests through
        /// the send-and-wait helper.
        /// </summary>
        internal sealed class MessageTransport
        {
            private readonly Device owner;

            internal MessageTransport(Device owner)
            {
                this.owner = owner;
            }

            internal Task WriteAsync(byte[] data)
            {
                owner.Send(new Message(data));
                return Task.CompletedTask;
            }

            /// <summary>Sends a request and waits for the reply class T, whose MessageId names the reply type.</summary>
            internal Task<T> WriteAsyncForResponse<T>(IDeviceRequest request, Task timeout)
            {
                return owner.SendRequestWaitForResponseAsync<T>(request.GetMessage(), ReplyTypeOf(typeof(T)), timeout);
            }

            private static Messages ReplyTypeOf(Type replyClass)
            {
                FieldInfo field = replyClass.GetField("MessageId", BindingFlags.Public | BindingFlags.Static)
                    ?? replyClass.GetField("MessageType", BindingFlags.Public | BindingFlags.Static);
                if (field == null)
                {
                    throw new InvalidOperationException(replyClass.Name + " names no message type");
                }
                return (Messages)field.GetValue(null);
            }
        }
    }
}
