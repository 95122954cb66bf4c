/*
 * Finds and talks to devices over UDP multicast. DiscoverAsync sends one probe from each local
 * IPv4 address chosen by ListLocalIPv4Addresses to a multicast group on port 9965. It gathers the
 * alive replies for each address through ReceiveRepliesAsync and merges them into one map keyed by
 * reply message, dropping repeated sender endpoints. Separately, StartListening binds a socket,
 * joins the group and runs ListenLoop on its own thread, raising DeviceFound for every datagram.
 * The last sender seen is kept in remoteEndPoint, which SendMessage and GetLocalAddress read, and
 * StopListening ends the loop by setting the flag and closing the socket.
 */
using PRIBEVIO;
using PRIBEVIO.Messaging;
using DeviceMessages;
using Localization;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Devices
{
    internal class DeviceDiscovery
    {
        /// <summary>
        /// Raises DeviceFound on whichever thread calls it; from ListenLoop that is the listener
        /// thread, so handlers must not assume the UI or caller thread.
        /// </summary>
        protected virtual void OnDeviceFound(MessageEventArgs e)
        {
            if (this.DeviceFound != null)
            {
                this.DeviceFound(this, e);
            }
        }

        public event EventHandler<MessageEventArgs> DeviceFound;

        /// <summary>
        /// Must be called before ListenLoop can deliver anything, because it replaces the unbound
        /// placeholder in listener with a socket bound to localAddress on port 9965. localAddress
        /// must parse as an IP address, or IPAddress.Parse throws before any socket is created.
        /// </summary>
        public void StartListening(string localAddress)
        {
            IPAddress groupAddress = IPAddress.Parse(StringTable.GetString653());
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Parse(localAddress), 9965);

            listener = new UdpClient(localEndPoint);
            listener.JoinMulticastGroup(groupAddress);
            // Cleared before the thread starts so that a listener stopped earlier can be started
            // again.
            this.stopRequested = false;

            // The thread is created with default settings, which makes it a foreground thread; it
            // can keep the process alive until StopListening closes the socket.
            Thread thread = new Thread(new ThreadStart(this.ListenLoop));
            thread.Start();
        }

        /// <summary>
        /// Each received datagram is wrapped in a Message and handed to DeviceFound. Receive
        /// blocks, so setting stopRequested alone does not wake the loop; closing the socket in
        /// StopListening makes Receive throw, and the empty catch turns that into a normal exit.
        /// </summary>
        private void ListenLoop()
        {
            try
            {
                while (!this.stopRequested)
                {
                    // Receive overwrites remoteEndPoint with the sender's endpoint, which is how
                    // SendMessage and GetLocalAddress learn whom to address.
                    Message message = new Message(this.listener.Receive(ref this.remoteEndPoint));
                    this.OnDeviceFound(new MessageEventArgs(message));
                }
            }
            catch
            {
            }
            // Runs on every exit path, including a failed Receive or a throwing DeviceFound
            // handler, so the flag ends up set and the socket closed.
            this.StopListening();
        }

        /// <summary>
        /// Sends one datagram from a fresh, unbound client to the last sender recorded by
        /// ListenLoop. Before any datagram has arrived, remoteEndPoint still holds the any-address
        /// endpoint with port 0.
        /// </summary>
        public void SendMessage(Message message)
        {
            UdpClient client = new UdpClient();
            client.Send(message.Data(), message.Data().Length, this.remoteEndPoint);
            client.Close();
        }

        /// <summary>
        /// Safe to call from any thread, because stopRequested is volatile and Close unblocks the
        /// pending Receive on the listener thread.
        /// </summary>
        public void StopListening()
        {
            this.stopRequested = true;
            this.listener.Close();
        }

        /// <summary>
        /// Waits 500 ms, then leaves the multicast group if one is given and closes the client.
        /// address is not read.
        /// </summary>
        private async Task LeaveGroupAsync(UdpClient client, string address, IPAddress groupAddress = null)
        {
            await Task.Delay(500).ConfigureAwait(false);

            if (groupAddress != null)
            {
                client.DropMulticastGroup(groupAddress);
            }

            client?.Close();
        }

        /// <summary>
        /// Collects alive replies on an already bound client until a whole timeoutMs wait passes
        /// with no datagram. The method has no await, so it runs to completion on the caller's
        /// thread before its Task is returned. With a 5000 ms timeout, replies at 1 s and 3 s keep
        /// the loop going, and it ends only after 5 quiet seconds, at about 8 s in total.
        /// </summary>
        private async Task<Dictionary<DeviceAliveMessage2, IPEndPoint>> ReceiveRepliesAsync(UdpClient client, string address, IPEndPoint replyEndPoint, int timeoutMs)
        {
            DeviceAPI.WriteLog(StringTable.GetString941() + address, false, false, false, false, false);
            Dictionary<DeviceAliveMessage2, IPEndPoint> replies = new Dictionary<DeviceAliveMessage2, IPEndPoint>();
            try
            {
                for (; ; )
                {
                    // BeginReceive with a bounded wait gives the loop a timeout that a plain
                    // Receive would not have. When the wait times out, the receive stays
                    // outstanding until the client is closed.
                    IAsyncResult result = client.BeginReceive(null, null);
                    result.AsyncWaitHandle.WaitOne(timeoutMs);
                    if (!result.IsCompleted)
                    {
                        break;
                    }
                    // EndReceive replaces replyEndPoint with the sender's endpoint, so the
                    // caller's multicast endpoint is only the starting value and never appears in
                    // the result.
                    byte[] data = client.EndReceive(result, ref replyEndPoint);
                    Messages messageType = Message.TypeFromHeader(data, 0);
                    if (messageType == Messages.DeviceAliveMessage)
                    {
                        DeviceAliveMessage2 aliveMessage = new DeviceAliveMessage2(data);
                        DeviceInfo deviceInfo = aliveMessage.ReadDeviceInfo();
                        // Stamps the sender's address onto the decoded info as both text and
                        // IPAddress, so later code can reach the device without parsing the
                        // payload.
                        deviceInfo.Aux1 = replyEndPoint.Address.ToString();
                        deviceInfo.Aux3 = replyEndPoint.Address;
                        // Devices that report SystemBooting are logged but left out of the result.
                        if (deviceInfo.SystemState != DeviceInfo.SystemStates.SystemBooting)
                        {
                            // Add throws if an equal message key is already present; the catch
                            // below then ends collection and returns what was gathered so far.
                            replies.Add(aliveMessage, replyEndPoint);
                        }
                        if (DeviceAPI.logLoadedModules)
                        {
                            DeviceAPI.WriteLog(StringTable.GetString945() + deviceInfo.ToString(true), false, false, false, false, false);
                        }
                    }
                    else
                    {
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString946(), messageType, address), false, false, false, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog(StringTable.GetString947() + ex, false, false, false, false, false);
            }
            DeviceAPI.WriteLog(string.Format(StringTable.GetString948(), address, replies.Count), false, false, false, false, false);
            return replies;
        }

        /// <summary>
        /// Probes every qualifying local interface in turn and merges all replies.
        /// ReceiveRepliesAsync finishes before it returns, so interfaces are handled one after
        /// another, and each costs at least timeoutMs of silence. With three interfaces and the
        /// default 5000 ms, discovery takes at least 15 s. An empty address list yields an empty
        /// dictionary.
        /// </summary>
        public async Task<Dictionary<DeviceAliveMessage2, IPEndPoint>> DiscoverAsync(Message message, int timeoutMs = 5000)
        {
            if (DeviceAPI.logLoadedModules)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString949(), timeoutMs), false, false, false, false, false);
            }
            List<string> addresses = DeviceDiscovery.ListLocalIPv4Addresses(DeviceAPI.logSummary);
            if (DeviceAPI.logLoadedModules)
            {
                string summary = string.Format(StringTable.GetString950(), addresses.Count);
                foreach (string address in addresses)
                {
                    summary = summary + StringTable.GetString565() + address;
                }
                DeviceAPI.WriteLog(summary, false, false, false, false, false);
            }
            IPAddress groupAddress = IPAddress.Parse(StringTable.GetString653());
            IPEndPoint multicastEndPoint = new IPEndPoint(groupAddress, 9965);
            multicastEndPoint.ToString();
            List<Task<Dictionary<DeviceAliveMessage2, IPEndPoint>>> receiveTasks = new List<Task<Dictionary<DeviceAliveMessage2, IPEndPoint>>>();
            foreach (string interfaceAddress in addresses)
            {
                // stage records the step under way, so a failure log names both the step and the
                // interface address.
                string stage = string.Empty;
                UdpClient client = new UdpClient();
                try
                {
                    stage = StringTable.GetString951() + interfaceAddress + StringTable.GetString435();
                    // Binding to the interface address with port 0 lets the system pick a free
                    // port. The probe then leaves through that interface, and the replies come
                    // back to the same socket.
                    IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Parse(interfaceAddress), 0);
                    stage = StringTable.GetString952() + interfaceAddress + StringTable.GetString435();
                    client = new UdpClient(localEndPoint);
                }
                catch (Exception ex)
                {
                    if (DeviceAPI.logSummary)
                    {
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString953(), stage, ex), false, false, false, false, false);
                    }
                    // An interface whose address cannot be parsed or bound is skipped, and the
                    // remaining interfaces are still probed.
                    continue;
                }
                try
                {
                    if (DeviceAPI.logLoadedModules)
                    {
                        DeviceAPI.WriteLog(StringTable.GetString954() + interfaceAddress, false, false, false, false, false);
                    }
                    stage = StringTable.GetString955() + interfaceAddress + StringTable.GetString435();
                    await client.SendAsync(message.Data(), message.Data().Length, multicastEndPoint).ConfigureAwait(false);
                    stage = StringTable.GetString956() + interfaceAddress + StringTable.GetString435();
                    // By the time this task is stored, receiving for this interface has already
                    // finished, so the finally block below can shut down and close the client.
                    receiveTasks.Add(this.ReceiveRepliesAsync(client, interfaceAddress, multicastEndPoint, timeoutMs));
                }
                catch (Exception ex)
                {
                    if (DeviceAPI.logSummary)
                    {
                        string arg = Message.DescribeException(ex);
                        DeviceAPI.WriteLog(StringTable.GetString957() + stage + StringTable.GetString119() + arg, false, false, false, false, false);
                    }
                }
                finally
                {
                    // Runs after both success and failure, so each per-interface socket is
                    // released before the next interface is bound.
                    client.Client.Shutdown(SocketShutdown.Receive);
                    client.Close();
                }
            }
            Dictionary<DeviceAliveMessage2, IPEndPoint>[] results = null;
            try
            {
                results = await Task.WhenAll<Dictionary<DeviceAliveMessage2, IPEndPoint>>(receiveTasks.ToArray()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                DeviceAPI.WriteLog(StringTable.GetString958() + Message.DescribeException(ex), false, false, false, false, false);
            }
            Dictionary<DeviceAliveMessage2, IPEndPoint> devices = new Dictionary<DeviceAliveMessage2, IPEndPoint>();
            // Merges the per-interface maps in address order. An endpoint already present,
            // compared by address and port, is skipped, so a device heard on two interfaces is
            // kept under the first reply received. ContainsValue scans the whole map for each
            // reply.
            foreach (Dictionary<DeviceAliveMessage2, IPEndPoint> replies in results)
            {
                try
                {
                    foreach (KeyValuePair<DeviceAliveMessage2, IPEndPoint> keyValuePair in replies)
                    {
                        if (!devices.ContainsValue(keyValuePair.Value))
                        {
                            devices.Add(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DeviceAPI.WriteLog(StringTable.GetString959() + Message.DescribeException(ex), false, false, false, false, false);
                }
            }
            if (DeviceAPI.logLoadedModules)
            {
                DeviceAPI.WriteLog(StringTable.GetString960(), false, false, false, false, false);
            }
            return devices;
        }

        /// <summary>
        /// Returns the address of the last sender seen by ListenLoop, or the any-address before
        /// anything has arrived.
        /// </summary>
        public IPAddress GetLocalAddress()
        {
            return this.remoteEndPoint.Address;
        }

        /// <summary>
        /// Builds the sorted, de-duplicated list of IPv4 addresses that discovery uses. An
        /// interface qualifies only if it supports IPv4, its type is not the numeric value 53, it
        /// is Ethernet or Wireless80211, and its status is Up or Unknown. Only InterNetwork
        /// addresses are kept. verbose turns on logging of every decision, with interfaces and
        /// addresses numbered from 1.
        /// </summary>
        public static List<string> ListLocalIPv4Addresses(bool verbose = false)
        {
            if (verbose)
            {
                DeviceAPI.WriteLog(StringTable.GetString654(), false, false, false, false, false);
            }
            bool logDetails = verbose;
            List<string> addresses = new List<string>();
            NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            if (logDetails)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString655(), allNetworkInterfaces.Length), false, false, false, false, false);
            }
            // The counter runs from 1 so logged interface numbers are 1-based; the array is read
            // at i - 1.
            for (int i = 1; i <= allNetworkInterfaces.Length; i++)
            {
                NetworkInterface networkInterface = allNetworkInterfaces[i - 1];
                string addressText = string.Empty;
                string familyText = string.Empty;
                string typeText = string.Empty;
                string gatewayText = string.Empty;
                // Any exception while reading one interface is logged, if verbose, and that
                // interface is skipped. Addresses it already added stay in the list.
                try
                {
                    typeText = networkInterface.NetworkInterfaceType.ToString();
                    if (!networkInterface.Supports(NetworkInterfaceComponent.IPv4))
                    {
                        if (logDetails)
                        {
                            DeviceAPI.WriteLog(string.Format(StringTable.GetString656(), new object[]
                            {
                                i,
                                typeText,
                                networkInterface.Name,
                                networkInterface.Description
                            }), false, false, false, false, false);
                        }
                    }
                    else
                    {
                        // Type value 53 is compared as a raw number and relabelled for the log;
                        // such interfaces are excluded even when they are Ethernet-like.
                        if ((int)networkInterface.NetworkInterfaceType == 53)
                        {
                            typeText = StringTable.GetString657();
                            if (logDetails)
                            {
                                DeviceAPI.WriteLog(string.Format(StringTable.GetString658(), new object[]
                                {
                                    i,
                                    typeText,
                                    networkInterface.Name,
                                    networkInterface.Description
                                }), false, false, false, false, false);
                            }
                        }
                        else if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
                        {
                            if (logDetails)
                            {
                                DeviceAPI.WriteLog(string.Format(StringTable.GetString658(), new object[]
                                {
                                    i,
                                    typeText,
                                    networkInterface.Name,
                                    networkInterface.Description
                                }), false, false, false, false, false);
                            }
                        }
                        else
                        {
                            OperationalStatus operationalStatus = networkInterface.OperationalStatus;
                            switch (operationalStatus)
                            {
                                case OperationalStatus.Up:
                                case OperationalStatus.Unknown:
                                    {
                                        IPInterfaceProperties iPProperties = networkInterface.GetIPProperties();
                                        GatewayIPAddressInformationCollection gatewayAddresses = iPProperties.GatewayAddresses;
                                        // Gateway text is built only for logging and does not
                                        // affect which addresses are chosen.
                                        gatewayText = StringTable.GetString660();
                                        for (int l = 0; l < gatewayAddresses.Count; l++)
                                        {
                                            gatewayText += string.Format(StringTable.GetString661(), gatewayAddresses[l].Address);
                                        }
                                        UnicastIPAddressInformationCollection unicastAddresses = iPProperties.UnicastAddresses;
                                        for (int m = 1; m <= unicastAddresses.Count; m++)
                                        {
                                            IPAddress address = unicastAddresses[m - 1].Address;
                                            addressText = address.ToString();
                                            familyText = address.AddressFamily.ToString();
                                            if (address.AddressFamily == AddressFamily.InterNetwork)
                                            {
                                                familyText = StringTable.GetString662();
                                            }
                                            if (address.AddressFamily == AddressFamily.InterNetworkV6)
                                            {
                                                familyText = StringTable.GetString663();
                                            }
                                            // IPv6 and any other non-IPv4 family are logged and
                                            // skipped.
                                            if (address.AddressFamily != AddressFamily.InterNetwork)
                                            {
                                                if (logDetails)
                                                {
                                                    DeviceAPI.WriteLog(string.Format(StringTable.GetString664(), new object[]
                                                    {
                                                        i,
                                                        m,
                                                        familyText,
                                                        addressText,
                                                        typeText,
                                                        networkInterface.Name,
                                                        networkInterface.Description
                                                    }), false, false, false, false, false);
                                                }
                                            }
                                            else if (!addresses.Contains(addressText))
                                            {
                                                addresses.Add(addressText);
                                                if (verbose)
                                                {
                                                    DeviceAPI.WriteLog(string.Format(StringTable.GetString665(), new object[]
                                                    {
                                                        i,
                                                        m,
                                                        addressText,
                                                        typeText,
                                                        networkInterface.Name,
                                                        networkInterface.Description,
                                                        gatewayText
                                                    }), false, false, false, false, false);
                                                }
                                            }
                                            else if (verbose)
                                            {
                                                DeviceAPI.WriteLog(string.Format(StringTable.GetString666(), new object[]
                                                {
                                                    i,
                                                    m,
                                                    addressText,
                                                    typeText,
                                                    networkInterface.Name,
                                                    networkInterface.Description
                                                }), false, false, false, false, false);
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    if (logDetails)
                                    {
                                        DeviceAPI.WriteLog(string.Format(StringTable.GetString659(), new object[]
                                        {
                                            i,
                                            operationalStatus,
                                            typeText,
                                            networkInterface.Name,
                                            networkInterface.Description
                                        }), false, false, false, false, false);
                                    }
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (verbose)
                    {
                        DeviceAPI.WriteLog(string.Format(StringTable.GetString667(), new object[]
                        {
                            i,
                            familyText,
                            addressText,
                            typeText,
                            networkInterface.Name,
                            networkInterface.Description,
                            gatewayText,
                            Message.DescribeException(ex)
                        }), false, false, false, false, false);
                    }
                }
            }
            addresses.Sort();
            if (verbose)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString668(), addresses.Count), false, false, false, false, false);
            }
            return addresses;
        }

        /// <summary>
        /// Returns true on the first local IPv4 address containing the configured text anywhere,
        /// not only as a prefix. Logging is forced off in the address scan.
        /// </summary>
        public static bool IsOnTargetNetwork()
        {
            foreach (string address in DeviceDiscovery.ListLocalIPv4Addresses(false))
            {
                if (address.Contains(StringTable.GetString669()))
                {
                    if (DeviceAPI.logSummary)
                    {
                        DeviceAPI.WriteLog(StringTable.GetString670() + address, false, false, false, false, false);
                    }
                    return true;
                }
            }
            return false;
        }

        internal const string MulticastGroup = "239.0.0.100";

        /// <summary>
        /// Same value as the port literal used by StartListening and DiscoverAsync.
        /// </summary>
        internal const int Port = 9965;

        internal const string SubnetPrefix = "192.168.100.";

        internal const string LoopbackAddress = "127.0.0.1";

        /// <summary>
        /// Volatile because StopListening writes it from one thread while ListenLoop reads it on
        /// the listener thread.
        /// </summary>
        private volatile bool stopRequested;

        /// <summary>
        /// Only a placeholder until StartListening replaces it with a bound socket.
        /// </summary>
        private UdpClient listener = new UdpClient();

        /// <summary>
        /// Starts as the any-address with port 0; Receive in ListenLoop overwrites it with each
        /// sender.
        /// </summary>
        private IPEndPoint remoteEndPoint = new IPEndPoint(0L, 0);
    }
}
