// Stand-in for Unity's UNET networking (UnityEngine.Networking, low-level NetworkTransport): only the broadcast
// discovery calls. Hosts are UDP sockets on loopback; a broadcast goes to 127.0.0.1:broadcastPort, so a listening
// host on this machine hears it. A packet is [int key][int version][int subversion][payload].
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public enum QosType { Unreliable = 0 }

    public enum NetworkEventType { Nothing = 3, BroadcastEvent = 4 }

    public class ConnectionConfig
    {
        private readonly List<QosType> _channels = new List<QosType>();

        public byte AddChannel(QosType value)
        {
            _channels.Add(value);
            return (byte)(_channels.Count - 1);
        }
    }

    public class HostTopology
    {
        /// <summary>
        /// Ignores both arguments and keeps nothing; Unity's HostTopology stores the config and the
        /// connection count, and these set the host's limits.
        /// </summary>
        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) { }
    }

    /// <summary>UNET's default log level (Info): warnings and errors are logged, debug lines are not.</summary>
    public static class LogFilter
    {
        public static bool logDebug { get { return false; } }
        public static bool logWarn { get { return true; } }
        public static bool logError { get { return true; } }
    }

    public static class NetworkTransport
    {
        private class Host
        {
            public UdpClient Udp;
            public int[] Credentials = new int[3];
            public byte[] Message;
            public IPEndPoint From;
        }

        private static readonly Dictionary<int, Host> _hosts = new Dictionary<int, Host>();
        private static int _nextHostId;
        private static Host _broadcaster;
        private static byte[] _broadcastPacket;
        private static int _broadcastPort;
        private static float _broadcastInterval, _nextBroadcast;

        public static bool IsStarted { get; private set; }

        public static void Init() { IsStarted = true; }

        /// <summary>A UDP host on 127.0.0.1 at the port (0: any free port); -1 if the port cannot be bound.</summary>
        public static int AddHost(HostTopology topology, int port)
        {
            UdpClient udp;
            try { udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)); }
            catch (SocketException) { return -1; }
            Unet.Track(udp);
            _hosts[_nextHostId] = new Host { Udp = udp };
            return _nextHostId++;
        }

        public static bool RemoveHost(int hostId)
        {
            if (!_hosts.TryGetValue(hostId, out Host host)) return false;
            if (host == _broadcaster) _broadcaster = null;
            host.Udp.Close();
            Unet.Untrack(host.Udp);
            return _hosts.Remove(hostId);
        }

        /// <summary>The host only hears broadcasts sent with the same key, version and subversion.</summary>
        public static bool SetBroadcastCredentials(int hostId, int key, int version, int subversion, out byte error)
        {
            if (!Find(hostId, out Host host, out error)) return false;
            host.Credentials = new[] { key, version, subversion };
            return true;
        }

        /// <summary>Sends the buffer every timeout milliseconds (game time) from the host; one broadcast at a time.</summary>
        public static bool StartBroadcastDiscovery(int hostId, int broadcastPort, int key, int version, int subversion, byte[] buffer, int size, int timeout, out byte error)
        {
            if (!Find(hostId, out Host host, out error)) return false;
            if (_broadcaster != null)
            {
                error = (byte)NetworkError.WrongOperation;
                return false;
            }
            _broadcastPacket = new byte[12 + size];
            int[] header = { key, version, subversion };
            for (int i = 0; i < 3; i++) BitConverter.TryWriteBytes(new Span<byte>(_broadcastPacket, i * 4, 4), header[i]);
            Buffer.BlockCopy(buffer, 0, _broadcastPacket, 12, size);
            _broadcaster = host;
            _broadcastPort = broadcastPort;
            _broadcastInterval = timeout / 1000f;
            _nextBroadcast = Time.unscaledTime;
            return true;
        }

        public static void StopBroadcastDiscovery() { _broadcaster = null; }

        /// <summary>BroadcastEvent when a broadcast with this host's credentials has come, else Nothing.</summary>
        public static NetworkEventType ReceiveFromHost(int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            connectionId = channelId = receivedSize = 0;
            if (!Find(hostId, out Host host, out error)) return NetworkEventType.Nothing;
            // Only broadcast packets are ever delivered, and buffer and bufferSize are left
            // untouched. Unity's ReceiveFromHost also reports connect, data and disconnect events
            // and fills the buffer for data.
            while (host.Udp.Available > 0)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] packet;
                try { packet = host.Udp.Receive(ref from); }
                catch (SocketException) { continue; }
                if (packet.Length < 12) continue;
                bool match = true;
                for (int i = 0; i < 3; i++) match &= BitConverter.ToInt32(packet, i * 4) == host.Credentials[i];
                if (!match) continue;
                host.Message = new byte[packet.Length - 12];
                Buffer.BlockCopy(packet, 12, host.Message, 0, host.Message.Length);
                host.From = from;
                return NetworkEventType.BroadcastEvent;
            }
            return NetworkEventType.Nothing;
        }

        public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            receivedSize = 0;
            if (!Find(hostId, out Host host, out error) || host.Message == null) return;
            receivedSize = host.Message.Length;
            if (receivedSize > bufferSize) error = (byte)NetworkError.MessageToLong;
            else Buffer.BlockCopy(host.Message, 0, buffer, 0, receivedSize);
        }

        public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error)
        {
            address = null;
            port = 0;
            if (!Find(hostId, out Host host, out error) || host.From == null) return;
            address = host.From.Address.ToString();
            port = host.From.Port;
        }

        private static bool Find(int hostId, out Host host, out byte error)
        {
            bool found = _hosts.TryGetValue(hostId, out host);
            error = (byte)(found ? NetworkError.Ok : NetworkError.WrongHost);
            return found;
        }

        /// <summary>Each frame: sends the running broadcast when its interval has passed.</summary>
        internal static void SendBroadcasts()
        {
            if (_broadcaster == null || Time.unscaledTime < _nextBroadcast) return;
            _nextBroadcast = Time.unscaledTime + _broadcastInterval;
            try { _broadcaster.Udp.Send(_broadcastPacket, _broadcastPacket.Length, new IPEndPoint(IPAddress.Loopback, _broadcastPort)); }
            catch (SocketException) { }
        }

        internal static void Reset()
        {
            _hosts.Clear();
            _nextHostId = 0;
            _broadcaster = null;
            IsStarted = false;
        }
    }
}
