/*
 * Runs a TCP listener that wraps each accepted connection in a TcpDevice and re-raises that
 * client's messages through MessageReceived, with the server as sender. Accepting is a chain of
 * asynchronous callbacks started in the constructor, each arming the next accept. The client list
 * is shared between the accept callback and the Broadcast, count and Stop calls, so every access
 * holds remoteGuard.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using PRIBEVIO.Messaging;
using System.Threading;
using Transport;

namespace Devices
{
    internal class MessageServer
    {
        /// <summary>
        /// The timeout given to every accepted TcpDevice.
        /// </summary>
        private readonly int TimeOutSpan;

        /// <summary>
        /// 收到客户端消息时触发
        /// </summary>
        public event EventHandler<MessageEventArgs> MessageReceived;

        /// <summary>
        /// With no subscribers the event is dropped.
        /// </summary>
        protected virtual void OnMessageReceived(MessageEventArgs e)
        {
            if (MessageReceived != null)
            {
                MessageReceived(this, e);
            }
        }

        // 当关闭或停止服务器时设置
        private readonly AutoResetEvent shutdown = new AutoResetEvent(false);

        private TcpListener tcpListener;

        // 远程客户端
        private List<TcpDevice> remoteClients = new List<TcpDevice>();

        // 过程受保护的对象
        private readonly object remoteGuard = new object();

        private int tcpListenerPort;

        public MessageServer(string IP, int port, int timeout = 5000)
        {
            TimeOutSpan = timeout;

            // An empty IP binds to the first IPv4 address of the host, because tcpListener is
            // still null while localAddress runs. Accepting begins at once, so OnClientAccepted can run
            // before the constructor returns.
            tcpListenerPort = port; tcpListener = new TcpListener(IP.Length == 0 ? localAddress() : IPAddress.Parse(IP), port); tcpListener.Start(); tcpListener.BeginAcceptTcpClient(OnClientAccepted, null);
        }

        private void OnClientAccepted(IAsyncResult result)
        {
            try
            {
                // The next accept is armed at once, before this client is set up, so connections
                // keep being accepted; once the listener is stopped, EndAcceptTcpClient throws and
                // the chain ends in the catch.
                TcpClient acceptedClient = tcpListener.EndAcceptTcpClient(result); tcpListener.BeginAcceptTcpClient(OnClientAccepted, null);

                // RePackage forwards each message from this client to MessageReceived.
                TcpDevice serverClient = new TcpDevice(acceptedClient, TimeOutSpan, true); serverClient.AddMessageReceived(RePackage);

                lock (remoteGuard) { remoteClients.Add(serverClient); }
            }
            catch (Exception ex)
            {
                // If EndAcceptTcpClient threw, no further accept is started, so the server stops
                // taking connections.
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// After construction this reads the listener's bound address, not a fresh host lookup.
        /// </summary>
        public string GetAddressText() { return localAddress().ToString(); }

        public int GetPort() { return tcpListenerPort; }

        /// <summary>
        /// 广播消息
        /// </summary>
        public void Broadcast(Message message)
        {
            lock (remoteGuard)
            {
                // Iterates over a snapshot so that clients can be removed from remoteClients
                // inside the loop.
                foreach (TcpDevice c in remoteClients.ToArray())
                {
                    // A client that is no longer connected, or whose Send throws, is disconnected
                    // and removed.
                    try { if (c.IsConnected()) { c.Send(message); } else { c.Disconnect(); remoteClients.Remove(c); } }
                    catch { c.Disconnect(); remoteClients.Remove(c); }
                }
            }
        }

        public int CountConnectedClients()
        {
            int n = 0;
            lock (remoteGuard)
            {
                // Disconnected entries are not removed here; only Broadcast prunes them.
                foreach (TcpDevice c in remoteClients)
                { if (c.IsConnected()) { n++; } }
            }
            return n;
        }

        public void Stop()
        {
            // Stopping the listener ends the accept chain; clients are disconnected but stay in
            // remoteClients.
            shutdown.Set(); tcpListener.Stop();
            lock (remoteGuard)
            {
                foreach (TcpDevice c in remoteClients)
                { c.Disconnect(); }
            }
        }

        private IPAddress localAddress()
        {
            // The host lookup runs only during construction; afterwards the listener's endpoint
            // gives the answer.
            if (tcpListener == null)
            {
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ip;
                    }
                }
            }
            return ((IPEndPoint)tcpListener.LocalEndpoint).Address;
        }

        /// <summary>
        /// Replaces the client as sender with this server and raises MessageReceived.
        /// </summary>
        private void RePackage(object sender, MessageEventArgs message) { OnMessageReceived(message); }
    }
}
