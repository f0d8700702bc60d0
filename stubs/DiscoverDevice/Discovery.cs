// Stand-in for the WS-Discovery client of the DiscoverDevice library (namespace Discover_Devices):
// sends one WS-Discovery Probe for ONVIF NetworkVideoTransmitter devices to 239.255.255.250:3702
// from a UDP socket bound to the chosen local address, then reports each ProbeMatches reply until
// the wait ends.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Discover_Devices
{
    public class Discovery : IDisposable
    {
        private static readonly IPEndPoint MulticastEndPoint = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 3702);

        /// <summary>
        /// How long replies are awaited after the probe is sent.
        /// </summary>
        private static readonly TimeSpan ProbeWait = TimeSpan.FromSeconds(5);

        private readonly Socket socket;
        private volatile bool disposed;

        /// <summary>
        /// Binds the socket to the local address (any address when null) on a free port.
        /// </summary>
        public Discovery(IPAddress localAddress)
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(localAddress ?? IPAddress.Any, 0));
            if (localAddress != null)
            {
                socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, localAddress.GetAddressBytes());
            }
        }

        /// <summary>
        /// 发现一个设备的应答（在接收线程上触发）
        /// </summary>
        public event EventHandler<DiscoveryMessageEventArgs> Discovered;

        /// <summary>
        /// 等待结束（在接收线程上触发）；Dispose 结束的等待不触发
        /// </summary>
        public event EventHandler DiscoveryFinished;

        /// <summary>
        /// Sends the probe and returns; replies are read on a background thread.
        /// </summary>
        public void Probe()
        {
            byte[] probe = Encoding.UTF8.GetBytes(ProbeMessage.Create(Guid.NewGuid()));
            socket.SendTo(probe, MulticastEndPoint);
            Thread receiver = new Thread(ReceiveReplies) { IsBackground = true, Name = "WS-Discovery" };
            receiver.Start();
        }

        private void ReceiveReplies()
        {
            DateTime end = DateTime.UtcNow + ProbeWait;
            byte[] buffer = new byte[65536];
            try
            {
                while (true)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        break;
                    }
                    socket.ReceiveTimeout = Math.Max(1, (int)left.TotalMilliseconds);
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
                    {
                        break;
                    }
                    DiscoveryMessage message = DiscoveryMessage.Parse(buffer, length);
                    if (message != null && message.IsProbeMatches)
                    {
                        Discovered?.Invoke(this, new DiscoveryMessageEventArgs(message, ((IPEndPoint)from).Address));
                    }
                }
            }
            catch (Exception) when (disposed)
            {
                return;
            }
            if (!disposed)
            {
                DiscoveryFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            disposed = true;
            socket.Close();
        }
    }

    public class DiscoveryMessageEventArgs : EventArgs
    {
        public DiscoveryMessageEventArgs(DiscoveryMessage message, IPAddress sender)
        {
            Message = message;
            Sender = sender;
        }

        /// <summary>
        /// 收到的应答
        /// </summary>
        public DiscoveryMessage Message { get; }

        /// <summary>
        /// 应答的来源地址
        /// </summary>
        public IPAddress Sender { get; }
    }
}
