// Stand-in for Unity's UNET networking (UnityEngine.Networking, legacy high-level API): messages travel over
// loopback TCP. A frame on the wire is [ushort payload length][short msgType][payload written by NetworkWriter].
// Socket threads queue what they receive; the handlers registered with RegisterHandler run on the frame loop.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkConnectionError { NoError = 0 }

    public struct NetworkPlayer
    {
        /// <summary>This device's address: the setting GARRETRA_LAN_ADDRESS, else 127.0.0.1.</summary>
        public string ipAddress { get { return Environment.GetEnvironmentVariable("GARRETRA_LAN_ADDRESS") ?? "127.0.0.1"; } }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }

        /// <summary>The legacy NAT-facilitator connect: there is no facilitator here, so nothing is done.</summary>
        public static NetworkConnectionError Connect(string password) { return NetworkConnectionError.NoError; }
    }
}

namespace UnityEngine.Networking
{
    public class MsgType
    {
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
    }

    public enum NetworkError { Ok = 0, WrongHost = 1, BadMessage = 5, Timeout = 6, MessageToLong = 7, WrongOperation = 8, DNSFailure = 11 }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    /// <summary>Little-endian values; a string is its UTF-8 byte count (ushort) and the bytes.</summary>
    public class NetworkWriter
    {
        private byte[] _buffer;
        private readonly bool _fixed;
        private int _pos;

        /// <summary>
        /// Internal here, while Unity's parameterless NetworkWriter constructor is public, so code
        /// in other assemblies can only write into a fixed buffer.
        /// </summary>
        internal NetworkWriter() { _buffer = new byte[64]; }

        public NetworkWriter(byte[] buffer) { _buffer = buffer; _fixed = true; }

        public short Position { get { return (short)_pos; } }

        public void Write(byte value) { Put(new[] { value }); }

        public void Write(ushort value) { Put(new[] { (byte)value, (byte)(value >> 8) }); }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            Write((ushort)bytes.Length);
            Put(bytes);
        }

        private void Put(byte[] bytes)
        {
            if (_pos + bytes.Length > _buffer.Length)
            {
                if (_fixed) throw new IndexOutOfRangeException("NetworkWriter: buffer full");
                Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _pos + bytes.Length));
            }
            Buffer.BlockCopy(bytes, 0, _buffer, _pos, bytes.Length);
            _pos += bytes.Length;
        }

        internal byte[] ToArray() { var a = new byte[_pos]; Buffer.BlockCopy(_buffer, 0, a, 0, _pos); return a; }
    }

    public class NetworkReader
    {
        private readonly byte[] _buffer;
        private int _pos;

        public NetworkReader(byte[] buffer) { _buffer = buffer; }

        public byte ReadByte()
        {
            if (_pos >= _buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range");
            return _buffer[_pos++];
        }

        public ushort ReadUInt16() { return (ushort)(ReadByte() | (ReadByte() << 8)); }

        public string ReadString()
        {
            int n = ReadUInt16();
            if (_pos + n > _buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadString out of range");
            string s = Encoding.UTF8.GetString(_buffer, _pos, n);
            _pos += n;
            return s;
        }
    }

    public class NetworkMessage
    {
        public NetworkConnection conn;
        internal short msgType;
        internal NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    namespace NetworkSystem
    {
        public class ErrorMessage : MessageBase
        {
            public int errorCode;

            public override void Deserialize(NetworkReader reader) { errorCode = reader.ReadUInt16(); }
            public override void Serialize(NetworkWriter writer) { writer.Write((ushort)errorCode); }
        }
    }

    /// <summary>One TCP link; a reader thread queues its frames for the frame loop.</summary>
    public class NetworkConnection
    {
        public int connectionId;

        /// <summary>Client side: runs when the server's MsgType.Connect frame (its accept) comes.</summary>
        internal Action Accepted;

        private readonly TcpClient _tcp;
        private readonly Dictionary<short, NetworkMessageDelegate> _handlers;
        private readonly Action _closed;
        private volatile NetworkStream _stream;
        private volatile bool _closing;

        internal NetworkConnection(TcpClient tcp, Dictionary<short, NetworkMessageDelegate> handlers, Action closed)
        {
            _tcp = tcp;
            _tcp.NoDelay = true;
            if (tcp.Connected) _stream = tcp.GetStream();
            _handlers = handlers;
            _closed = closed;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            var writer = new NetworkWriter();
            msg.Serialize(writer);
            return SendFrame(msgType, writer.ToArray());
        }

        internal bool SendFrame(short msgType, byte[] payload)
        {
            NetworkStream stream = _stream;
            if (_closing || stream == null || payload.Length > ushort.MaxValue) return false;
            var frame = new byte[4 + payload.Length];
            frame[0] = (byte)payload.Length; frame[1] = (byte)(payload.Length >> 8);
            frame[2] = (byte)msgType; frame[3] = (byte)(msgType >> 8);
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            try
            {
                lock (stream) stream.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Starts the reader thread; what it receives runs on the frame loop in the order it came.</summary>
        internal void Start()
        {
            int generation = Unet.Generation;
            new Thread(() =>
            {
                var header = new byte[4];
                try
                {
                    if (_stream == null) _stream = _tcp.GetStream();
                    while (ReadFully(header))
                    {
                        var payload = new byte[header[0] | (header[1] << 8)];
                        if (!ReadFully(payload)) break;
                        short type = (short)(header[2] | (header[3] << 8));
                        Unet.Post(generation, () => Invoke(type, payload));
                    }
                    Unet.Post(generation, Lost);
                }
                catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException || e is InvalidOperationException)
                {
                    Unet.Post(generation, () => Fail(NetworkError.Timeout));
                }
            }) { IsBackground = true }.Start();
        }

        private bool ReadFully(byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int n = _stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>A broken or failed link: Error, then Disconnect (nothing if this end closed it).</summary>
        internal void Fail(NetworkError error)
        {
            Invoke(MsgType.Error, Unet.ErrorPayload(error));
            Lost();
        }

        /// <summary>The other end went away: Disconnect to this end's handlers (none if this end closed it).</summary>
        private void Lost()
        {
            if (_closing) return;
            Close();
            Invoke(MsgType.Disconnect, new byte[0]);
        }

        internal void Invoke(short msgType, byte[] payload)
        {
            if (_closing && msgType != MsgType.Disconnect) return;
            if (msgType == MsgType.Connect) Accepted?.Invoke();
            if (_handlers.TryGetValue(msgType, out NetworkMessageDelegate handler))
                handler(new NetworkMessage { conn = this, msgType = msgType, reader = new NetworkReader(payload) });
            else if (msgType != MsgType.Connect && msgType != MsgType.Disconnect && msgType != MsgType.Error && LogFilter.logError)
                Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
        }

        internal void Close()
        {
            if (_closing) return;
            _closing = true;
            _tcp.Close();
            Unet.Untrack(_tcp);
            _closed?.Invoke();
        }
    }

    public class NetworkClient
    {
        private readonly Dictionary<short, NetworkMessageDelegate> _handlers = new Dictionary<short, NetworkMessageDelegate>();
        private NetworkConnection _connection;
        private bool _connected;

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { _handlers[msgType] = handler; }

        /// <summary>
        /// Connects in the background. MsgType.Connect comes on a later frame once the server has taken the
        /// connection (its Connect frame); a failed connect brings Error, then Disconnect.
        /// </summary>
        public void Connect(string serverIp, int serverPort)
        {
            var tcp = new TcpClient();
            Unet.Track(tcp);
            var conn = new NetworkConnection(tcp, _handlers, null) { connectionId = 1 };
            conn.Accepted = () => _connected = true;
            _connection = conn;
            _connected = false;
            int generation = Unet.Generation;
            Task.Run(() => tcp.ConnectAsync(serverIp, serverPort)).ContinueWith(t =>
            {
                if (t.Exception == null)
                {
                    conn.Start();
                    return;
                }
                bool dns = t.Exception.InnerException is SocketException se && se.SocketErrorCode == SocketError.HostNotFound
                           || t.Exception.InnerException is ArgumentException;
                Unet.Post(generation, () => conn.Fail(dns ? NetworkError.DNSFailure : NetworkError.Timeout));
            });
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (!_connected)
            {
                if (LogFilter.logError) Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            return _connection.Send(msgType, msg);
        }

        /// <summary>Closes the link; the server hears Disconnect, this client's own handlers do not.</summary>
        public void Disconnect()
        {
            if (_connection != null) _connection.Close();
            _connection = null;
            _connected = false;
        }
    }

    public static class NetworkServer
    {
        private static readonly Dictionary<short, NetworkMessageDelegate> _handlers = new Dictionary<short, NetworkMessageDelegate>();
        // As in UNET, a connection's id is its index; slot 0 (the local client) stays null, as do closed links.
        private static readonly List<NetworkConnection> _connections = new List<NetworkConnection> { null };
        private static TcpListener _listener;

        public static ReadOnlyCollection<NetworkConnection> connections { get { return _connections.AsReadOnly(); } }

        /// <summary>
        /// Fixed at 0 while listening. In UNET it is the transport host id that the server got from
        /// AddHost, which need not be 0; hosts added through NetworkTransport here never change it.
        /// </summary>
        public static int serverHostId { get { return _listener == null ? -1 : 0; } }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { _handlers[msgType] = handler; }

        public static void ClearHandlers() { _handlers.Clear(); }

        /// <summary>Listens on the address and port; false if it cannot bind.</summary>
        public static bool Listen(string ipAddress, int serverPort)
        {
            TcpListener listener;
            try
            {
                listener = new TcpListener(IPAddress.Parse(ipAddress), serverPort);
                listener.Start();
            }
            catch (Exception e) when (e is SocketException || e is FormatException)
            {
                return false;
            }
            _listener = listener;
            Unet.Track(listener);
            int generation = Unet.Generation;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient tcp = listener.AcceptTcpClient();
                        Unet.Track(tcp);
                        NetworkConnection conn = null;
                        conn = new NetworkConnection(tcp, _handlers, () => Unet.Post(generation, () =>
                        {
                            int i = _connections.IndexOf(conn);
                            if (i > 0) _connections[i] = null;
                        }));
                        Unet.Post(generation, () =>
                        {
                            conn.connectionId = _connections.Count;
                            _connections.Add(conn);
                            conn.SendFrame(MsgType.Connect, new byte[0]);
                            conn.Invoke(MsgType.Connect, new byte[0]);
                        });
                        conn.Start();
                    }
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // The listener was stopped.
                }
            }) { IsBackground = true }.Start();
            return true;
        }

        public static void DisconnectAll()
        {
            foreach (NetworkConnection conn in _connections.ToArray()) conn?.Close();
        }

        /// <summary>Stops listening and forgets the connections and handlers.</summary>
        public static void Reset()
        {
            DisconnectAll();
            if (_listener != null) { _listener.Stop(); Unet.Untrack(_listener); _listener = null; }
            _connections.Clear();
            _connections.Add(null);
            _handlers.Clear();
        }
    }

    /// <summary>Not a Unity type: the queue from the socket threads to the frame loop, and the open sockets.</summary>
    internal static class Unet
    {
        private static readonly Queue<KeyValuePair<int, Action>> _queue = new Queue<KeyValuePair<int, Action>>();
        private static readonly List<object> _open = new List<object>();
        private static int _generation;

        static Unet()
        {
            Engine.FrameUpdated += Dispatch;
            Engine.Resetting += Reset;
        }

        internal static int Generation { get { return _generation; } }

        internal static void Post(int generation, Action action) { lock (_queue) _queue.Enqueue(new KeyValuePair<int, Action>(generation, action)); }

        internal static void Track(object socket) { lock (_open) _open.Add(socket); }

        internal static void Untrack(object socket) { lock (_open) _open.Remove(socket); }

        internal static byte[] ErrorPayload(NetworkError error)
        {
            var writer = new NetworkWriter();
            new NetworkSystem.ErrorMessage { errorCode = (int)error }.Serialize(writer);
            return writer.ToArray();
        }

        /// <summary>Runs what the sockets received; while sockets are open a frame waits a little, so game time keeps pace with the network.</summary>
        private static void Dispatch()
        {
            NetworkTransport.SendBroadcasts();
            KeyValuePair<int, Action>[] items;
            lock (_queue)
            {
                items = _queue.ToArray();
                _queue.Clear();
            }
            // What a handler's own calls bring (a reconnect's answer) waits for the next frame.
            foreach (KeyValuePair<int, Action> item in items)
                if (item.Key == _generation) item.Value();
            bool open;
            lock (_open) open = _open.Count > 0;
            if (open) Thread.Sleep(1);
        }

        /// <summary>Closes every socket and forgets all state (Engine.Reset).</summary>
        private static void Reset()
        {
            Interlocked.Increment(ref _generation);
            NetworkServer.Reset();
            NetworkTransport.Reset();
            lock (_open)
            {
                foreach (object socket in _open)
                {
                    if (socket is TcpListener l) l.Stop();
                    else ((IDisposable)socket).Dispose();
                }
                _open.Clear();
            }
            lock (_queue) _queue.Clear();
        }
    }
}
