/*
 * Carries a device's message traffic over one TCP connection and finds devices to connect to. Each
 * connection owns a TcpClient, its NetworkStream, a reader thread and a writer thread. Received
 * bytes flow from a read callback into a Message, then through the reader's event to
 * OnDataReceived and, via ForwardMessage, to this device's own event. Outgoing messages flow from
 * Send into the writer's queue. Connect, ConnectAsync and Refresh run one at a time under
 * DeviceAPI.writeSemaphore. Any read or write failure ends in Shutdown, which sets the error state
 * and calls CloseProtocol to release writer, reader, stream and client in that order. Static
 * discovery methods build DeviceInfo objects whose Aux1, Aux2 and Aux3 hold the host string, port
 * list and IPAddress that the accessors at the end read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using DeviceMessages;
using DeviceMessages2;
using Devices;
using PRIBEVIO;
using PRIBEVIO.Messaging;
using Localization;

namespace Transport
{
    /// <summary>
    /// Represents a ValidIPAddress/Port pair that communicates with a Device
    /// Connection (channel) 
    /// </summary>
    internal class TcpDevice : Device
    {
        /// <summary>
        /// Runs one dedicated thread per connection that issues one asynchronous read at a time.
        /// Each completed read is turned into a Message and raised through messageReceived. The
        /// reader shares the owning device's state and tears the device down on any failure.
        /// </summary>
        private class MessageReader
        {
            /// <summary>
            /// The handler list is copied to a local first, so a handler removed on another thread
            /// between the null check and the call cannot leave a null delegate to invoke.
            /// </summary>
            protected virtual void OnMessage(MessageEventArgs e)
            {
                EventHandler<MessageEventArgs> eventHandler = messageReceived;
                eventHandler?.Invoke(this, e);
            }
            [System.Runtime.CompilerServices.SpecialName]
            public void AddMessageReceived(EventHandler<MessageEventArgs> handler)
            {
                EventHandler<MessageEventArgs> eventHandler = messageReceived;
                EventHandler<MessageEventArgs> eventHandler2;

                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<MessageEventArgs> value2 = (EventHandler<MessageEventArgs>)Delegate.Combine(eventHandler2, handler);
                    eventHandler = Interlocked.CompareExchange(ref messageReceived, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }

            [System.Runtime.CompilerServices.SpecialName]
            public void RemoveMessageReceived(EventHandler<MessageEventArgs> handler)
            {
                EventHandler<MessageEventArgs> eventHandler = messageReceived;
                EventHandler<MessageEventArgs> eventHandler2;

                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<MessageEventArgs> value2 = (EventHandler<MessageEventArgs>)Delegate.Remove(eventHandler2, handler);
                    eventHandler = Interlocked.CompareExchange(ref messageReceived, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            /// <summary>
            /// The field is invoked from OnMessage on the read-callback thread and changed by the
            /// owner's thread through the add and remove methods.
            /// </summary>
            private EventHandler<MessageEventArgs> messageReceived;

            /// <summary>
            /// ReadLoop and OnReadCompleted read this field on different threads. Marking it
            /// volatile keeps either thread from using a cached value.
            /// </summary>
            private volatile NetworkStream stream;

            /// <summary>
            /// Every read reuses this one 2048-byte buffer. That works because ReadLoop does not
            /// start the next BeginRead until the callback has copied the bytes out and set
            /// readDone.
            /// </summary>
            private readonly byte[] buffer;

            /// <summary>
            /// Auto-reset, so each Set releases exactly one WaitOne in ReadLoop and then re-arms,
            /// giving one outstanding read per signal.
            /// </summary>
            private readonly AutoResetEvent readDone;

            private readonly TcpDevice device;

            /// <summary>
            /// The reader thread starts inside the constructor, so reading begins as soon as the
            /// reader exists.
            /// </summary>
            internal MessageReader(TcpDevice owner, NetworkStream networkStream)
            { 
                device = owner;
                buffer = new byte[2048];
                readDone = new AutoResetEvent(false);
                stream = networkStream;
                Thread thread = new Thread(ReadLoop);
                thread.Start();
            }

            /// <summary>
            /// Repeats the same cycle: check the device state, start a read, block until the
            /// callback or Shutdown signals readDone. The loop ends when the stream is gone or
            /// unreadable, when the state no longer allows I/O, or when BeginRead throws.
            /// </summary>
            private void ReadLoop()
            { 
                if (DeviceAPI.tcpLoggingFlag)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1090(), device.state_, device.ToString(false)));
                }

                try
                {
                    // The property pattern is false for a null stream as well as for a closed one.
                    // Either case ends the loop.
                    while (stream is { CanRead: true })
                    {
                        if (!device.ValidStateForIO())
                        { 
                            DeviceAPI.WriteLog(string.Format(StringTable.GetString1091(), device.state_));
                            Shutdown();
                            break;
                        }

                        // If BeginRead completes synchronously, the callback may run and set
                        // readDone before WaitOne is reached. The auto-reset event stays signalled
                        // in that case, so WaitOne returns at once instead of hanging.
                        stream.BeginRead(buffer, 0, buffer.Length, OnReadCompleted, null);
                        // On error paths the callback does not set readDone itself; Shutdown does.
                        // After waking, the next check of the stream or the state ends the loop.
                        readDone.WaitOne();
                    }
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1092(), ex)); 
                    Shutdown();
                }

                if (DeviceAPI.tcpLoggingFlag)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1093(), device.state_, device.ToString(false)));
                }
            }

            /// <summary>
            /// Runs on an I/O completion thread, not the ReadLoop thread. The state is checked
            /// again here because it may have changed while the read was pending.
            /// </summary>
            private void OnReadCompleted(IAsyncResult result)
            {
                if (!device.ValidStateForIO())
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1091(), device.state_));
                    Shutdown();
                    return;
                }

                try
                {
                    // EndRead returns 0 when the remote side has closed the connection, and that
                    // is treated as a shutdown.
                    int bytesRead = stream.EndRead(result);
                    if (bytesRead <= 0)
                    {
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString1094(), bytesRead));
                        Shutdown();
                        return;
                    }

                    // Copies only the bytes actually read, because the buffer is about to be
                    // reused. For example, a 100-byte read yields a 100-byte array even though the
                    // buffer holds 2048. Each read becomes one Message, however many device
                    // messages the chunk contains.
                    var data = new byte[bytesRead];
                    Buffer.BlockCopy(buffer, 0, data, 0, bytesRead);

                    var args = new MessageEventArgs(new Message(data));

                    // Handlers run synchronously here, before readDone is set. The next read
                    // therefore starts only after OnDataReceived and ForwardMessage have both
                    // returned.
                    OnMessage(args);

                    readDone.Set();
                }
                catch (ObjectDisposedException)
                { 
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1095(), device.state_));
                    Shutdown();
                }
                catch (IOException ex)
                { 
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1096(), device.state_, ex));
                    Shutdown();
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1097(), device.state_, ex));
                    Shutdown();
                }
            }

            /// <summary>
            /// Called from the loop, the callback or CloseProtocol. It moves the device to the
            /// error state, wakes a ReadLoop blocked on readDone, detaches itself from the device
            /// and closes the connection.
            /// </summary>
            public void Shutdown()
            {
                device.StateTransition(Action.Error, StringTable.GetString1098());

                try
                {
                    // Without this Set, a ReadLoop blocked in WaitOne would never wake to see the
                    // closed stream or the invalid state.
                    readDone.Set();
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1099(), ex));
                }

                // Clearing device.reader first means CloseProtocol does not find this reader and
                // call Shutdown on it a second time. If CloseProtocol is already running, its
                // isClosing guard makes this call return immediately.
                device.reader = null;
                device.CloseProtocol();
            }
        }

        /// <summary>
        /// Queues outgoing byte arrays from any caller thread and writes them to the stream in FIFO
        /// order on its own dedicated thread.
        /// </summary>
        private class MessageWriter
        {
            /// <summary>
            /// If the device state no longer allows I/O, the data is dropped and the connection is
            /// shut down instead of being queued.
            /// </summary>
            internal void Enqueue(byte[] data)
            {
                if (!device.ValidStateForIO())
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1100(), device.state_));
                    Shutdown();
                    return;
                }

                lock (queueLock)
                {
                    queue.Enqueue(data);
                }
                // Set is called outside the lock. Several Enqueue calls before the writer wakes
                // leave only one signal, which is why WriteLoop drains the whole queue on each
                // wake.
                dataAvailable.Set();
            }

            /// <summary>
            /// Guards queue, because Enqueue and WriteLoop run on different threads.
            /// </summary>
            private readonly object queueLock;

            private readonly Queue<byte[]> queue;

            private readonly AutoResetEvent dataAvailable;

            private readonly NetworkStream stream;

            private readonly TcpDevice device;

            /// <summary>
            /// The writer thread starts at construction and waits on dataAvailable until the first
            /// Enqueue or Shutdown.
            /// </summary>
            internal MessageWriter(TcpDevice owner, NetworkStream networkStream)
            {
                queueLock = new object();
                queue = new Queue<byte[]>();
                dataAvailable = new AutoResetEvent(false);
                device = owner;
                stream = networkStream;
                Thread thread = new Thread(WriteLoop);
                thread.Start();
            }

            /// <summary>
            /// The outer loop waits for a signal; the inner loop then writes queued items until the
            /// queue is empty. For example, three Enqueue calls before the thread wakes produce one
            /// wake and three writes. A fourth pass finds nothing and returns to waiting.
            /// </summary>
            private void WriteLoop()
            {
                if (DeviceAPI.tcpLoggingFlag)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1101(), device.state_));
                }

                try
                {
                    while (stream is { CanWrite: true })
                    {
                        if (!device.ValidStateForIO())
                        {
                            DeviceAPI.WriteLog(string.Format(StringTable.GetString1102(), device.state_));
                            Shutdown();
                            return;
                        }

                        // This is the thread's only blocking wait besides stream.Write. Shutdown
                        // sets the same event so the thread can leave once the stream is closed.
                        dataAvailable.WaitOne();

                        byte[] item; 
                        do
                        {
                            item = null;
                            lock (queueLock)
                            {
                                if (queue.Count > 0)
                                { 
                                    item = queue.Dequeue();
                                }
                            }

                            if (item is null)
                            { 
                                // In a do-while loop, continue jumps straight to the while
                                // condition. A null item therefore ends the inner loop rather than
                                // skipping ahead.
                                continue;
                            }
                            // The header type and size are read only for the log line. Ping
                            // requests are logged only when DeviceAPI.logDeviceDetails is set.
                            var type = Message.TypeFromHeader(item);
                            var size = Message.SizeFromHeader(item);
                            var logIt = type != Messages.PingRequest || DeviceAPI.logDeviceDetails;
                            if (DeviceAPI.tcpLoggingFlag & logIt)
                            { 
                                DeviceAPI.WriteLog(string.Format(StringTable.GetString1103(), Message.ToString(type), size));
                            }

                            // The write is synchronous. Any exception it throws leaves both loops
                            // and reaches the catch, which shuts the connection down.
                            stream.Write(item, 0, item.Length);
                        }
                        while (item is not null);
                    }
                }
                catch (Exception ex)
                { 
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1104(), device.state_, ex));
                    Shutdown();
                }

                if (DeviceAPI.tcpLoggingFlag)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1105(), device.state_));
                }
            }

            /// <summary>
            /// Mirrors MessageReader.Shutdown. It sets the error state, wakes WriteLoop, clears
            /// device.writer so CloseProtocol skips this writer, then closes the connection.
            /// </summary>
            public void Shutdown()
            {
                device.StateTransition(Action.Error, StringTable.GetString1106());

                try
                {
                    dataAvailable.Set();
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1107(), ex));
                }

                device.writer = null;
                device.CloseProtocol();
            }
        }
        /// <summary>
        /// Raised with the device as sender. Only ForwardMessage feeds it, and only the constructor
        /// that takes a TcpClient attaches ForwardMessage.
        /// </summary>
        private EventHandler<MessageEventArgs> messageReceived;

        /// <summary>
        /// Re-entrancy flag for CloseProtocol. The Shutdown methods it calls call CloseProtocol
        /// again, and this flag makes that inner call return at once.
        /// </summary>
        private bool isClosing;

        private TcpClient client;

        private NetworkStream stream;

        /// <summary>
        /// Both reader and writer are set to null by their own Shutdown and by CloseProtocol; a
        /// null writer makes Send drop messages.
        /// </summary>
        private MessageReader reader;

        private MessageWriter writer;

        protected virtual void OnMessageReceived(MessageEventArgs e)
        {
            EventHandler<MessageEventArgs> eventHandler = messageReceived;
            eventHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Same lock-free compare-and-retry pattern as the reader's, applied to the device-level
        /// event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void AddMessageReceived(EventHandler<MessageEventArgs> handler)
        {
            EventHandler<MessageEventArgs> eventHandler = messageReceived;
            EventHandler<MessageEventArgs> eventHandler2;

            do
            {
                eventHandler2 = eventHandler;
                EventHandler<MessageEventArgs> value2 = (EventHandler<MessageEventArgs>)Delegate.Combine(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange(ref messageReceived, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void RemoveMessageReceived(EventHandler<MessageEventArgs> handler)
        {
            EventHandler<MessageEventArgs> eventHandler = messageReceived;
            EventHandler<MessageEventArgs> eventHandler2;

            do
            {
                eventHandler2 = eventHandler;
                EventHandler<MessageEventArgs> value2 = (EventHandler<MessageEventArgs>)Delegate.Remove(eventHandler2, handler);
                eventHandler = Interlocked.CompareExchange(ref messageReceived, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }
        /// <summary>
        /// Establish (but don't open) a Device Channel
        /// </summary>
        /// <param name="tcpClient">TCP Client</param>
        /// <param name="timeout">Transmission Timeout</param>
        /// <param name="refreshing">Internal use (Refresh)</param>
        public TcpDevice(TcpClient tcpClient, int timeout = 5000, bool refreshing = false) : base(new DeviceInfo(), timeout)
        {
            // Wraps a TcpClient that is already connected, so no host lookup or semaphore is
            // involved.
            DeviceAPI.WriteLog(string.Format(StringTable.GetString885(), timeout, refreshing, keyAgreement.pp));

            client = tcpClient;

            stream = client.GetStream();
            reader = new MessageReader(this, stream);
            writer = new MessageWriter(this, stream);

            // Delegates run in the order they were combined, so the base OnDataReceived sees each
            // message before ForwardMessage re-raises it.
            reader.AddMessageReceived(OnDataReceived);
            reader.AddMessageReceived(ForwardMessage);

            isInitialized = true;

            // When refreshing is true, the base connection step is skipped and only the transport
            // is set up.
            if (!refreshing)
            {
                base.Connect();
            }

            // Increments instanceCount and uses the new value as uniqueId. For example, a count of
            // 4 becomes 5 and this device gets id 5.
            uniqueId = instanceCount = instanceCount + 1;

            if (DeviceAPI.tcpLoggingFlag)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString886(), ToString(false), keyAgreement.pp));
            }
        }
        /// <summary>
        /// Re-raises the reader's event with this device, rather than the reader, as sender.
        /// </summary>
        private void ForwardMessage(object sender, MessageEventArgs e)
        {
            OnMessageReceived(e);
        }

        /// <summary>
        /// Internal Use. Establish a PreExisting Device Channel without opening
        /// </summary>
        /// <param name="info">DeviceInfo (from Device Discovery)</param>
        /// <param name="timeout">Transmission Timeout</param>
        public TcpDevice(DeviceInfo info, int timeout = 5000) : base(info, timeout)
        {
            uniqueId = instanceCount = instanceCount + 1;

            if (DeviceAPI.tcpLoggingFlag)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString887(), ToString(false), keyAgreement.pp));
            }
        }

        /// <summary>
        /// Runs on the finalizer thread. It logs only when the device was used and not already
        /// closed, then disconnects and releases the transport.
        /// </summary>
        ~TcpDevice()
        {
            if (DeviceAPI.tcpLoggingFlag && state_ != default(State) && state_ != State.Closed)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString888(), state_, ToString(false)));
            }

            StateTransition(Action.Disconnect, StringTable.GetString889());
            CloseProtocol();
        }
        /// <summary>
        /// Open the Device Connection, Connect with the Device, 
        /// and Initiate the Device Channel Transmission
        /// </summary>
        /// <returns>True (connected) or False (not connected)</returns>
        public override bool Connect()
        {
            if (GetHostAddress().Length == 0 || GetPorts().Count == 0)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString890(), state_, ToString(false)));
                return false;
            }
            var locked = false; 
            try
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString891(), state_, ToString(false)), true, false, true, false, false);
                // Waits up to 20000 ms, that is 20 seconds. A timeout leaves locked false, which
                // skips the body, logs, and returns false without a release.
                locked = DeviceAPI.writeSemaphore.Wait(20000);

                if (locked)
                {
                    DeviceAPI.WriteLog(StringTable.GetString892() + ToString(false), false, false, true, false, false); 
                    // An already connected device returns true. The finally block still releases
                    // the semaphore.
                    if (IsStateConnected())
                    {
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString893(), state_, ToString(false)));
                        return true;
                    }

                    StateTransition(Action.Connect, StringTable.GetString894());

                    // Objects left from an earlier connection are released before new ones are
                    // built, so a reader or writer thread is not left running on an old stream.
                    if (client is not null || stream is not null || writer is not null || reader is not null)
                    {
                        DeviceAPI.WriteLog(StringTable.GetString895() + ToString(false) + StringTable.GetString896());
                        CloseProtocol();
                    }

                    // Only the first port is tried. For example, with ports [5001, 5002] the
                    // connection goes to 5001.
                    var port = GetPorts()[0];
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString897(), GetHostAddress(), port));
                    // This TcpClient constructor connects synchronously and throws on failure. A
                    // failure goes to the catch, not to the Connected check below.
                    client = new TcpClient(GetHostAddress(), port);
                    if (!client.Connected)
                    {
                        client.Close();
                        client = null;
                        DeviceAPI.WriteLog(StringTable.GetString898() + ToString(false));
                        StateTransition(Action.Error, StringTable.GetString894());
                        return false;
                    }

                    stream = client.GetStream();
                    reader = new MessageReader(this, stream);
                    writer = new MessageWriter(this, stream);
                    // Only OnDataReceived is attached here, so messages on connections opened by
                    // Connect are not re-raised through messageReceived.
                    reader.AddMessageReceived(OnDataReceived);

                    DeviceAPI.WriteLog(StringTable.GetString899() + ToString(false));
                    // The base step runs only after reader and writer exist. Send quietly drops
                    // messages while writer is null.
                    var connected = base.Connect();
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString900(), connected, ToString(false)));
                    if (connected)
                    {
                        StateTransition(Action.Connected, StringTable.GetString894());
                    }
                    else
                    {
                        StateTransition(Action.Error, StringTable.GetString901());
                        CloseProtocol();
                    }

                    return connected;
                }

                DeviceAPI.WriteLog(StringTable.GetString902() + ToString(false));
                return false;
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString903(), locked, ToString(false), ex));

                // Teardown happens only while this call owns the semaphore, so a failure before
                // the lock was taken does not close a connection another holder is using.
                if (locked)
                {
                    CloseProtocol();
                    StateTransition(Action.Error, StringTable.GetString904());
                }
                return false;
            }
            finally
            {
                // Each path that took the semaphore releases it here exactly once, including the
                // early return true.
                if (locked)
                {
                    DeviceAPI.WriteLog(StringTable.GetString905() + ToString(false));
                    DeviceAPI.writeSemaphore.Release();
                }
            }
        }
        /// <summary>
        /// Async. Open the Device Connection, Connect with the Device, 
        /// and Initiate the Device Channel Transmission
        /// </summary>
        /// <returns>True (connected) or False (not connected)</returns>
        public override async Task<bool> ConnectAsync()
        { 
            if (GetHostAddress().Length == 0 || GetPorts().Count == 0)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString1108(), state_, ToString(false)));
                return false;
            }
            var locked = false; 
            try
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString1109(), state_, ToString(false)));
                // Waits up to 20 seconds without blocking a thread. A timeout leads to the log at
                // the end of the try block and false.
                locked = await DeviceAPI.writeSemaphore.WaitAsync(20000).ConfigureAwait(false);

                if (locked)
                {
                    DeviceAPI.WriteLog(StringTable.GetString1110() + ToString(false), true, false, false, false, false);
                    if (IsStateConnected())
                    {
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString1111(), state_, ToString(false)));
                        return true;
                    }

                    StateTransition(Action.Connect, StringTable.GetString1112());

                    if (client is not null || stream is not null || writer is not null || reader is not null)
                    {
                        DeviceAPI.WriteLog(StringTable.GetString1113() + ToString(false) + StringTable.GetString896());
                        CloseProtocol();
                    }

                    var port = GetPorts()[0];
                    // This constructor still connects synchronously, so the calling thread blocks
                    // here even in the async method.
                    client = new TcpClient(GetHostAddress(), port);
                    if (!client.Connected)
                    {
                        client.Close();
                        client = null;
                        DeviceAPI.WriteLog(StringTable.GetString1114() + ToString(false));
                        StateTransition(Action.Error, StringTable.GetString894());
                        return false;
                    }

                    stream = client.GetStream();
                    reader = new MessageReader(this, stream);
                    writer = new MessageWriter(this, stream);
                    reader.AddMessageReceived(OnDataReceived);

                    DeviceAPI.WriteLog(StringTable.GetString1115() + ToString(false));
                    var connected = await base.ConnectAsync().ConfigureAwait(false);
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1116(), connected, ToString(false)));
                    if (connected)
                    {
                        StateTransition(Action.Connected, StringTable.GetString1112());
                    }
                    else
                    {
                        StateTransition(Action.Error, StringTable.GetString1117());
                        CloseProtocol();
                    }

                    return connected;
                }

                DeviceAPI.WriteLog(StringTable.GetString1118() + ToString(false));
                return false;
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString1119(), locked, ToString(false), ex));

                if (locked)
                {
                    CloseProtocol();
                    StateTransition(Action.Error, StringTable.GetString1112());
                }
                return false;
            }
            finally
            {
                if (locked)
                {
                    DeviceAPI.WriteLog(StringTable.GetString1120() + ToString(false));
                    DeviceAPI.writeSemaphore.Release();
                }
            }
        }
        /// <summary>
        /// Releases the transport in a fixed order: writer, reader, stream, client, then the base
        /// protocol. Each field is copied to a local and set to null before its object is shut
        /// down. Re-entrant calls made by the Shutdown methods therefore see null fields, and the
        /// isClosing guard makes them return at once.
        /// </summary>
        protected override void CloseProtocol()
        {
            // Without this guard, writer.Shutdown would call CloseProtocol, which would shut down
            // the reader, which would call CloseProtocol again.
            if (isClosing)
            {
                return;
            }

            isClosing = true;
            // The text collects a note for each part actually released, for the log line at the
            // end.
            var text = StringTable.GetString57();

            try
            {
                var oldWriter = writer;
                writer = null;
                if (oldWriter is not null)
                {
                    text += StringTable.GetString906();
                    oldWriter.Shutdown();
                }

                var oldReader = reader;
                reader = null;
                if (oldReader is not null)
                {
                    text += StringTable.GetString907();
                    // Handlers are detached before the reader shuts down, so a read that completes
                    // afterwards invokes no handler on this device.
                    oldReader.RemoveMessageReceived(OnDataReceived);
                    oldReader.RemoveMessageReceived(ForwardMessage);
                    oldReader.Shutdown();
                }

                var networkStream = stream;
                stream = null;
                if (networkStream is not null)
                {
                    text += StringTable.GetString908();
                    // Closing the stream makes a pending read end in OnReadCompleted's exception
                    // handlers, and makes both loops' stream checks fail.
                    networkStream.Close();
                }

                var tcpClient = client;
                client = null;
                if (tcpClient is not null)
                { 
                    text += StringTable.GetString909();
                    tcpClient.Close();
                }

                base.CloseProtocol();
            }
            catch
            {
                writer = null;
                reader = null;
                stream = null;
                client = null;
                DeviceAPI.WriteLog(StringTable.GetString910() + ToString(false) + StringTable.GetString119() + text);
            }

            if (DeviceAPI.tcpLoggingFlag && text.Length > 0)
            {
                DeviceAPI.WriteLog(StringTable.GetString911() + ToString(false) + StringTable.GetString119() + text);
            }

            // Cleared at the end so a later connection attempt can close its own transport again.
            isClosing = false;
        }

        public override void Disconnect()
        {
            base.Disconnect();
        }

        /// <summary>
        /// Internal check on underlying object connection status
        /// </summary>
        /// <returns>True (Connected)/False (Not Connected)</returns>
        internal override bool IsTransportOpen()
        {
            // False when there is no client. Otherwise it reports TcpClient.Connected, which
            // reflects the socket's state as of its last operation.
            return client is not null and { Connected: true };
        }

        /// <summary>
        /// Main Transmission Method for the computer initiating the channel
        /// </summary>
        /// <param name="message">Message (command/response) to the Device</param> 
        protected internal override void Send(Message message)
        {
            // With no writer, for example before Connect or after a shutdown, the message is
            // dropped without error.
            writer?.Enqueue(message.Data());
        }

        /// <summary> 
        /// Query the Device for Connection Status and Information
        /// </summary>
        /// <param name="timeout">Transmission Timeout (milliseconds)</param>
        /// <returns>True (device Refresh Success)/False (failure)</returns>
        protected override bool Refresh(int timeout = 5000)
        {
            var locked = false;
            try
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString912(), state_, ToString(false)));
                locked = DeviceAPI.writeSemaphore.Wait(20000);

                if (locked)
                {
                    DeviceAPI.WriteLog(StringTable.GetString913() + ToString(false), true, false, false, false, false);
                    if (IsStateConnected())
                    {
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString914(), state_, ToString(false)));
                        return true;
                    }

                    var connectionType = ConnectionType;
                    var list = new List<DeviceInfo>();

                    // An unset ConnectionType is treated as Wi-Fi. Any other type searches
                    // nothing, leaving the list empty and the result false.
                    if (connectionType == default(ConnectionType) || connectionType == ConnectionType.Wifi)
                    {
                        // Result blocks this thread until the asynchronous discovery finishes,
                        // while the semaphore is held.
                        list = DiscoverWifiAsync(timeout).Result;
                    }
                    else if (connectionType == ConnectionType.WifiDirect)
                    {
                        list = FindDevicesAsync().Result;
                    }

                    // The first discovered entry equal to Info is used, and later matches are
                    // ignored.
                    foreach (var deviceInfo in list)
                    {
                        if (!deviceInfo.Equals(Info))
                        {
                            continue;
                        }

                        // This block only builds the log line noting whether the address or ports
                        // differ. Info is updated below whether or not anything changed.
                        var text = StringTable.GetString915() + ToString(true) + StringTable.GetString751() + deviceInfo.ToString(true);

                        var newAddress = deviceInfo.Aux1 as string; 
                        if (GetHostAddress() != newAddress)
                        {
                            text += StringTable.GetString916();
                        }

                        var newPorts = deviceInfo.Aux2 as List<int>; 
                        var samePorts = GetPorts().SequenceEqual(newPorts);
                        var otherPortList = GetPorts() != newPorts;
                        if (!samePorts || !otherPortList)
                        {
                            text += StringTable.GetString917();
                        }

                        DeviceAPI.WriteLog(text);

                        // Writing Aux1 to Aux3 through the setters updates Info itself, so the
                        // next Connect uses the rediscovered host and port.
                        SetHostAddress(deviceInfo.Aux1 as string);
                        SetPorts(deviceInfo.Aux2 as List<int>);
                        SetAddress(deviceInfo.Aux3 as IPAddress);

                        return true;
                    }
                }
                else
                {
                    DeviceAPI.WriteLog(StringTable.GetString918() + ToString(false));
                    return false;
                }
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString919(), locked, ToString(false), ex));
                if (locked)
                {
                    CloseProtocol();
                }
                return false;
            }
            finally
            {
                if (locked)
                {
                    DeviceAPI.WriteLog(StringTable.GetString920() + ToString(false));
                    DeviceAPI.writeSemaphore.Release();
                }
            }

            // Reached when the lock was taken but no discovered device matched Info.
            DeviceAPI.WriteLog(StringTable.GetString921() + ToString(false));
            return false;
        }
        /// <summary>
        /// Discover Devices on a _Wi-Fi LAN. 
        /// </summary>
        /// <param name="timeout">Transmission Timeout (milliseconds)</param>
        /// <returns>List of Device Instances configured for the Wi-Fi network</returns>
        public static async Task<List<DeviceInfo>> DiscoverWifiAsync(int timeout = 5000)
        {
            DeviceAPI.WriteLog(string.Format(StringTable.GetString1121(), timeout));

            var source = await discovery.DiscoverAsync(new HostAliveMessage2(), timeout).ConfigureAwait(continueOnCapturedContext: false);

            var list = new List<DeviceInfo>();

            foreach (var item in source)
            {
                try
                {
                    // For each device that is not booting, CreateDeviceInfo opens a TCP connection
                    // to ask for its version. Scan time therefore grows with the number of
                    // replies.
                    var deviceInfo = CreateDeviceInfo(item);
                    if (deviceInfo is null)
                    {
                        continue;
                    }

                    // Wi-Fi Direct devices found through LAN discovery are skipped. They are
                    // reached only through FindDevicesAsync.
                    if (deviceInfo.ConnectionType == ConnectionType.WifiDirect)
                    {
                        DeviceAPI.WriteLog(StringTable.GetString1122() + deviceInfo.ToString(true));
                        continue;
                    }

                    DeviceAPI.WriteLog(StringTable.GetString1123() + deviceInfo.ToString(true));
                    if (deviceInfo.SystemState != DeviceInfo.SystemStates.SystemBooting)
                    {
                        list.Add(deviceInfo);
                    }
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1124(), ex));
                }
            }

            DeviceAPI.WriteLog(StringTable.GetString1125());
            return list;
        }

        /// <summary>
        /// Discover Devices on a _Wi-Fi Direct Peer to Peer network
        /// </summary>
        /// <returns>List of Device Instances on the Wi-Fi network</returns>
        public static async Task<List<DeviceInfo>> FindDevicesAsync()
        {
            var list = new List<DeviceInfo>();
            if (!DeviceDiscovery.IsOnTargetNetwork())
            {
                DeviceAPI.WriteLog(StringTable.GetString1127());
                return list;
            }

            DeviceAPI.WriteLog(StringTable.GetString1128());

            // One 1024-byte reply buffer is shared by both probes. The whole buffer is wrapped in
            // a Message, whatever bytesRead is.
            var reply = new byte[1024];
            for (var i = 5001; i <= 5002; i++)
            {
                try
                {
                    // The probe object lets the timer callback and this loop share one client
                    // reference that the timer can close and set to null.
                    var probe = new TcpProbe
                    {
                        client = new TcpClient()
                    };
                    // After 300 ms OnTimeout closes the client, failing a ConnectAsync that is
                    // still pending so the outer catch moves on to the next port. The timer keeps
                    // running until the using scope ends, so the same limit covers the write and
                    // read too. That is why client is checked for null below.
                    using var timer = new System.Timers.Timer(300.0);
                    timer.Elapsed += probe.OnTimeout;
                    timer.Start();
                    await probe.client.ConnectAsync(wifiDirectAddress, i).ConfigureAwait(false);

                    if (probe.client is not null && probe.client.Connected)
                    {
                        try
                        {
                            var request = new GetDeviceInfoMessage2();

                            DeviceAPI.WriteLog(string.Format(StringTable.GetString1129(), wifiDirectAddress, i));

                            await probe.client.GetStream().WriteAsync(request.Data(), 0, request.Data().Length).ConfigureAwait(
                                false
                            );

                            var bytesRead = 0;

                            if (probe.client is not null)
                            {
                                bytesRead = await probe.client.GetStream().ReadAsync(reply, 0, reply.Length).ConfigureAwait(false);
                            }

                            // The stream and client are closed right after the single read, before
                            // parsing, so the cleanup block below finds client already null on
                            // this path.
                            probe.client?.GetStream().Close();
                            probe.client?.Close();
                            probe.client = null;

                            if (bytesRead > 0)
                            {
                                var iPEndPoint = new IPEndPoint(IPAddress.Parse(wifiDirectAddress), i);
                                var deviceInfo = CreateDeviceInfo(new Message(reply), iPEndPoint);

                                if (deviceInfo is null)
                                {
                                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1130(), wifiDirectAddress, i));
                                    // Continues with the next port. The client was already
                                    // released above.
                                    continue;
                                }

                                DeviceAPI.WriteLog(StringTable.GetString1131() + deviceInfo.ToString(false));

                                if (deviceInfo.SystemState != DeviceInfo.SystemStates.SystemBooting)
                                {
                                    list.Add(deviceInfo);
                                    // A usable device ends the scan, so port 5002 is not tried
                                    // once 5001 answers.
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            DeviceAPI.WriteLog(string.Format(StringTable.GetString1132(), wifiDirectAddress, i));
                        }

                        DeviceAPI.WriteLog(string.Format(StringTable.GetString1133(), wifiDirectAddress, i));
                    }

                    // Releases the client when an exception skipped the close above, or when
                    // connect succeeded but the exchange never ran.
                    if (probe.client is not null)
                    {
                        if (probe.client.GetStream() is not null)
                        {
                            probe.client.GetStream().Close();
                        }

                        probe.client.Close();
                        probe.client = null;
                    }
                }
                catch
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1134(), wifiDirectAddress, i));
                }
            }

            DeviceAPI.WriteLog(StringTable.GetString1135());
            return list;
        }

        /// <summary>
        /// DeviceRequest on a _Wi-Fi network. Convert Response into a DeviceInfo.
        /// </summary>
        /// <param name="response">KeyValue pair of the IP Address:response</param>
        /// <returns> Device Info</returns> 
        private static DeviceInfo CreateDeviceInfo(KeyValuePair<DeviceAliveMessage2, IPEndPoint> response)
        {
            try
            { 
                var deviceInfo = response.Key.ReadDeviceInfo();
                var endPoint = response.Value; 
                deviceInfo.Aux1 = endPoint.Address.ToString();
                deviceInfo.Aux3 = endPoint.Address;

                // Discovered endpoint is a Rebooting Device
                if (deviceInfo.SystemState == DeviceInfo.SystemStates.SystemBooting)
                {
                    // Booting devices are returned without the version request; DiscoverWifiAsync
                    // logs them and then leaves them out.
                    return deviceInfo;
                }

                var versionData = RequestVersion(deviceInfo, endPoint.Address.MapToIPv4().ToString(), (deviceInfo.Aux2 as List<int>)[0]);
                if (versionData is not null)
                {
                    deviceInfo.Firmware = versionData.ToString(false);
                    deviceInfo.FirmwareLong = versionData.ToString(true);
                }
                else
                {
                    // When the version request fails, the device is still returned, with a
                    // placeholder firmware text from the string table.
                    deviceInfo.Firmware = deviceInfo.FirmwareLong = StringTable.GetString922();
                    DeviceAPI.WriteLog(StringTable.GetString923());
                }

                return deviceInfo;
            }
            catch (Exception ex)
            { 
                if (DeviceAPI.tcpLoggingFlag)
                {  
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString924(), ex));
                }
            }
             
            // Callers treat null as a reply to skip.
            return null;
        }
         
        /// <summary>
        /// VersionRequest. Validate a TCP connection on the URL
        /// </summary>
        /// <param name="info">DeviceInfo</param>
        /// <param name="address">The Valid IP for the URL</param>
        /// <param name="port">Port</param>
        /// <returns>Version Data (or null for a failure)</returns> 
        private static VersionData RequestVersion(DeviceInfo info, string address, int port)
        {
            var bytesRead = 0;
            var replyType = Messages.InvalidMessage;
            var replySize = 0u;
            var steps = 0; 
            try
            {
                TcpClient tcpClient;

                try
                {
                    tcpClient = new TcpClient(address, port);
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString925(), info, address, port, ex));
                    return null;
                }
                // steps counts the stages reached, so the final log shows how far the exchange got
                // before it failed.
                steps++;

                var request = new GetVersionRequest();
                steps++; 
                tcpClient.GetStream().Write(request.Data(), 0, request.Data().Length);
                steps++;

                var reply = new byte[1024];
                // With ReceiveTimeout set, a device that never answers makes Read throw after 5000
                // ms. The outer catch logs that and the method returns null.
                tcpClient.ReceiveTimeout = 5000;
                bytesRead = tcpClient.GetStream().Read(reply, 0, reply.Length);
                steps++;

                // The reply is already in the buffer, so the socket is closed before the header is
                // examined.
                tcpClient.Close();
                steps++;

                // Replies shorter than 6 bytes are rejected before any header field is read.
                if (bytesRead < 6)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString926(), info, address, port, bytesRead));
                    return null;
                }

                replyType = Message.TypeFromHeader(reply);
                replySize = Message.SizeFromHeader(reply);
                steps++;
                // Any other type or size falls through to the summary log and a null result.
                if (replyType == Messages.GetVersionResponse && replySize == 20)
                { 
                    var versionResponse = new VersionResponse(reply);
                    return versionResponse.GetVersion();
                }
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString927(), info, address, port, ex));
            }

            DeviceAPI.WriteLog(string.Format(StringTable.GetString928(), info, address, port, steps, bytesRead, replyType, replySize));
            return null;
        }

        /// <summary>
        /// DeviceRequest on a_Wi-Fi Direct network. Convert Response into a DeviceInfo.
        /// </summary>
        /// <param name="message">Message from the TCP Endpoint</param> 
        /// <param name="endPoint">IP Endpoint Identified in the DeviceInfo</param>
        /// <returns> Device Info</returns> 
        private static DeviceInfo CreateDeviceInfo(Message message, IPEndPoint endPoint)
        {
            try
            {
                var type = message.TypeFromHeader();
                if (type == Messages.GetDeviceInfoResponse)
                {
                    var infoResponse = new GetDeviceInfoResponse2(message.Data());
                    var deviceInfo = infoResponse.ReadDeviceInfo();
                    deviceInfo.Aux1 = wifiDirectAddress;
                    deviceInfo.Aux2 = new List<int> {
                        endPoint.Port
                    };
                    deviceInfo.Aux3 = new IPAddress(wifiDirectLocalAddress).MapToIPv4();
                    deviceInfo.ConnectionType = ConnectionType.WifiDirect;

                    // Only a booting device gets a version request here, sent to the same address
                    // and port that was just probed.
                    if (deviceInfo.SystemState == DeviceInfo.SystemStates.SystemBooting)
                    {
                        var versionData = RequestVersion(deviceInfo, endPoint.Address.MapToIPv4().ToString(), (deviceInfo.Aux2 as List<int>)[0]);
                        deviceInfo.Firmware = versionData.ToString(false);
                        deviceInfo.FirmwareLong = versionData.ToString(true);
                        return deviceInfo;
                    }

                    // Return the DeviceInfo
                    return deviceInfo;
                }

                DeviceAPI.WriteLog(string.Format(StringTable.GetString929(), type));
                return null;
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString930(), ex));
            }

            return null;
        }

        /// <summary>
        /// Successful Discover Devices on a _ Wi-Fi Direct Peer to Peer network
        /// Valid IP Address for this device
        /// </summary>
        internal string GetHostAddress()
        {
            return Info.Aux1 as string;
        }

        /// <summary>
        /// Successfully Discover Device on a _ Wi-Fi network
        /// Valid IP Address for this device
        /// </summary>
        internal void SetHostAddress(string value)
        {
            Info.Aux1 = value;
        }

        /// <summary>
        /// Successful Discover Devices on a _ Wi-Fi Direct Peer to Peer network
        /// Port range for connection to this Device
        /// </summary>
        internal List<int> GetPorts()
        {
            // Connect and ConnectAsync require this list to be non-empty and use only its first
            // entry.
            return Info.Aux2 as List<int>;
        }

        /// <summary>
        /// Successfully Discover Device on a _ Wi-Fi network
        /// Port range for connection to this Device
        /// </summary>
        internal void SetPorts(List<int> value)
        {
            Info.Aux2 = value;
        }

        /// <summary>
        /// Successful Discover Devices on a _ Wi-Fi Direct Peer to Peer network
        /// </summary>
        internal IPAddress GetAddress()
        {
            return Info.Aux3 as IPAddress; 
        }

        /// <summary>
        /// Successfully Discover Device on a _ Wi-Fi network
        /// </summary>
        internal void SetAddress(IPAddress value)
        {
            Info.Aux3 = value;
        }

        /// <summary>
        /// A mutable holder shared between the probe loop and the timer, so either side can close
        /// and clear the same client.
        /// </summary>
        private sealed class TcpProbe
        {
            public TcpClient client;

            public TcpProbe()
            {
            }

            /// <summary>
            /// Runs on a timer thread each time the interval elapses. Once client is null, later
            /// ticks do nothing.
            /// </summary>
            internal void OnTimeout(object sender, ElapsedEventArgs e)
            {
                try
                {
                    if (client != null)
                    {
                        client.Close();
                        client = null;
                    }
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(string.Format(StringTable.GetString1126(), ex));
                }
            }
        }

        /// <summary>
        /// One discovery instance is shared by every DiscoverWifiAsync call.
        /// </summary>
        private static DeviceDiscovery discovery = new();

        /// <summary>
        /// The Wi-Fi Direct host that FindDevicesAsync probes and that becomes Aux1 for devices
        /// found that way.
        /// </summary>
        private static string wifiDirectAddress = StringTable.GetString931();

        /// <summary>
        /// Four bytes, so new IPAddress reads them as an IPv4 address. CreateDeviceInfo stores the
        /// result as Aux3 for Wi-Fi Direct devices.
        /// </summary>
        private static byte[] wifiDirectLocalAddress = { 76, 100, 168, 192 };
    }
}
