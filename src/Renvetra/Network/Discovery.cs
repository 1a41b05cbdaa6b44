/*
 * Announces the chat server on the LAN through UNET broadcast discovery, or listens for such
 * announcements. Initialize must run first. It starts the transport, builds the outgoing payload
 * and a topology with one unreliable channel, and then calls StartAsServer or StartAsClient
 * according to the IsServer and IsClient flags. A server host sends _msgOutBuffer at each
 * interval. A client host polls in Update, decodes each broadcast into a BroadcastMessage keyed by
 * sender address, and raises OnBroadcastReceived. StopBroadcast and OnDestroy release the host id,
 * and -1 marks that no host is held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;

namespace Renvetra.Network
{
    /// <summary>
    /// Broadcasting Renvetra server on local network (LAN).
    /// </summary>
    /// <remarks>Uses legacy Unity UNET API.</remarks>
    [AddComponentMenu("Renvetra/Network/Discovery")]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(ChatServer))]
    public class Discovery : MonoBehaviour
    {
        /// <summary>
        /// Sets the size of both the outgoing scratch buffer and the receive buffer. Initialize
        /// rejects broadcast data whose length reaches this value.
        /// </summary>
        protected const int k_MaxBroadcastMsgSize = 1024;

        [SerializeField] private int _broadcastPort = 47777;
        /// <summary>
        /// Key, version and subversion must match on both sides. The server passes them to
        /// StartBroadcastDiscovery, and the client passes them to SetBroadcastCredentials.
        /// </summary>
        [SerializeField] private int _broadcastKey = 2222;
        [SerializeField] private int _broadcastVersion = 1;
        [SerializeField] private int _broadcastSubVersion = 1;
        /// <summary>
        /// Time between broadcasts in milliseconds, passed to StartBroadcastDiscovery.
        /// </summary>
        [SerializeField] private int _broadcastInterval = 1000;
        [SerializeField] private string _broadcastData = "HELLO";
        
        /// <summary>
        /// -1 means no transport host exists. Both start methods refuse to run unless it is -1, and
        /// StopBroadcast sets it back.
        /// </summary>
        private int _hostId = -1;
        private bool _running;
        private bool _isServer;
        private bool _isClient;
        private byte[] _msgOutBuffer;
        private byte[] _msgInBuffer;
        /// <summary>
        /// Keeps the latest broadcast per sender address, so a later broadcast from the same
        /// address replaces the earlier one.
        /// </summary>
        private Dictionary<string, BroadcastMessage> _broadcastsReceived;
        private HostTopology _defaultTopology;
        
        public UnityAction<BroadcastMessage> OnBroadcastReceived;

        public int BroadcastPort { get => _broadcastPort; set => _broadcastPort = value; }

        public int BroadcastKey { get => _broadcastKey; set => _broadcastKey = value; }

        public int BroadcastVersion { get => _broadcastVersion; set => _broadcastVersion = value; }

        public int BroadcastSubVersion { get => _broadcastSubVersion; set => _broadcastSubVersion = value; }

        public int BroadcastInterval { get => _broadcastInterval; set => _broadcastInterval = value; }

        public string BroadcastData
        {
            get => _broadcastData;
            set
            {
                _broadcastData = value;
                // Rebuilds _msgOutBuffer straight away, so the address, the port and the new text
                // are encoded together again.
                WriteOutBuffer();
            }
        }

        public int HostId { get => _hostId; set => _hostId = value; }

        public bool Running { get => _running; set => _running = value; }

        public bool IsServer { get => _isServer; set => _isServer = value; }

        public bool IsClient { get => _isClient; set => _isClient = value; }
        
        public Dictionary<string, BroadcastMessage> BroadcastsReceived => _broadcastsReceived;

        /// <summary>
        /// Copies the raw UTF-16 code units, two bytes per char, with no length prefix. For
        /// example, "AB" gives four bytes.
        /// </summary>
        public static byte[] StringToBytes(string str)
        {
            var bytes = new byte[str.Length * sizeof(char)];
            
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            
            return bytes;
        }

        public static string BytesToString(byte[] bytes)
        {
            // Reverses StringToBytes: four bytes become two chars.
            var chars = new char[bytes.Length/ sizeof(char)];
            
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            
            return new string(chars);
        }

        public bool Initialize()
        {
            // Counts chars, not encoded bytes. On failure nothing is set up and neither start
            // method is called.
            if (_broadcastData.Length >= k_MaxBroadcastMsgSize)
            {
                if (LogFilter.logError)
                {
                    Debug.LogError("Network Discovery Initialize - data too large. max is " +
                                   k_MaxBroadcastMsgSize);
                }
                
                return false;
            }

            if (!NetworkTransport.IsStarted) NetworkTransport.Init();

            // This seems odd but is required so we can set the correct platform
            // specific driver without resorting to ifdefs.
            UnityEngine.Network.Connect(string.Empty);

            // ChatServer calls Initialize from StartServer after its Awake has set Instance. As a
            // result, the real address and bind port go into the payload instead of the "NULL" and
            // 0 fallback.
            WriteOutBuffer();

            _msgInBuffer = new byte[k_MaxBroadcastMsgSize];
            _broadcastsReceived = new Dictionary<string, BroadcastMessage>();

            var cc = new ConnectionConfig();
            cc.AddChannel(QosType.Unreliable);
            // One connection slot is enough because this class uses the host only for broadcasts.
            _defaultTopology = new HostTopology(cc, 1);

            // Both flags may be set, but the second start then fails its already-started check,
            // because the first start already took a host id.
            if (_isServer) StartAsServer();
            if (_isClient) StartAsClient();

            return true;
        }

        public bool StartAsClient()
        {
            if (_hostId != -1 || _running)
            {
                if (LogFilter.logWarn) Debug.LogWarning("NetworkDiscovery StartAsClient already started");
                return false;
            }

            // The client binds the broadcast port itself so that broadcasts sent to that port
            // reach it.
            _hostId = NetworkTransport.AddHost(_defaultTopology, _broadcastPort);
            if (_hostId == -1)
            {
                if (LogFilter.logError)
                {
                    Debug.LogError("NetworkDiscovery StartAsClient - addHost failed");
                }
                
                return false;
            }

            NetworkTransport.SetBroadcastCredentials(_hostId, _broadcastKey, _broadcastVersion, _broadcastSubVersion, out var error);

            // Recreates the buffers that StopBroadcast set to null, so a client can start again
            // without calling Initialize again.
            if (_msgInBuffer == null) _msgInBuffer = new byte[k_MaxBroadcastMsgSize];
            if (_broadcastsReceived == null) _broadcastsReceived = new Dictionary<string, BroadcastMessage>();

            _running = true;
            _isClient = true;
            
            if (LogFilter.logDebug) Debug.Log("StartAsClient Discovery listening");
            
            return true;
        }

        public bool StartAsServer()
        {
            if (_hostId != -1 || _running)
            {
                if (LogFilter.logWarn) Debug.LogWarning("NetworkDiscovery StartAsServer already started");
                return false;
            }

            // Port 0 lets the transport pick the local port. The server only sends, and it targets
            // _broadcastPort through StartBroadcastDiscovery.
            _hostId = NetworkTransport.AddHost(_defaultTopology, 0);
            if (_hostId == -1)
            {
                if (LogFilter.logError)
                {
                    Debug.LogError("NetworkDiscovery StartAsServer - addHost failed");
                }
                
                return false;
            }

            if (!NetworkTransport.StartBroadcastDiscovery(
                _hostId, _broadcastPort, _broadcastKey, _broadcastVersion, _broadcastSubVersion,
                _msgOutBuffer, _msgOutBuffer.Length, _broadcastInterval, out var error))
            {
                if (LogFilter.logError)
                {
                    Debug.LogError($"NetworkDiscovery StartBroadcast failed err: {error}");
                }
                
                return false;
            }

            _running = true;
            _isServer = true;
            
            if (LogFilter.logDebug) Debug.Log("StartAsServer Discovery broadcasting");

            // Keep the object alive.
            DontDestroyOnLoad(gameObject);
            
            return true;
        }

        public void StopBroadcast()
        {
            if (_hostId == -1)
            {
                if (LogFilter.logError)
                {
                    Debug.LogError("NetworkDiscovery StopBroadcast not initialized");
                }
                
                return;
            }

            if (!_running)
            {
                Debug.LogWarning("NetworkDiscovery StopBroadcast not started");
                return;
            }
            
            // Only a server has broadcast discovery to stop. Both roles then release the host and
            // reset every flag, so either start method can run again.
            if (_isServer) NetworkTransport.StopBroadcastDiscovery();

            NetworkTransport.RemoveHost(_hostId);
            _hostId = -1;
            _running = false;
            _isServer = false;
            _isClient = false;
            _msgInBuffer = null;
            _broadcastsReceived = null;
            
            if (LogFilter.logDebug) Debug.Log("Stopped Discovery broadcasting");
        }

        /// <summary>
        /// Polls only as a client. With no host, or when acting as server, it returns at once.
        /// </summary>
        protected virtual void Update()
        {
            if (_hostId == -1) return;

            if (_isServer) return;

            NetworkEventType networkEvent;

            // Drains every queued event in one frame and stops when the transport reports Nothing.
            // Events other than broadcasts are received and dropped.
            do
            {
                networkEvent = NetworkTransport.ReceiveFromHost(_hostId, out var connectionId, out var channelId, 
                    _msgInBuffer, k_MaxBroadcastMsgSize, out var receivedSize, out var error);
                
                if (networkEvent == NetworkEventType.BroadcastEvent)
                {
                    // Copies the broadcast payload into _msgInBuffer before ReadInBuffer decodes
                    // it.
                    NetworkTransport.GetBroadcastConnectionMessage(_hostId, _msgInBuffer, k_MaxBroadcastMsgSize, out receivedSize, out error);

                    NetworkTransport.GetBroadcastConnectionInfo(_hostId, out var address, out var port, out error);

                    // Address is where the packet came from. PacketAddress, which ReadInBuffer
                    // fills, is the address the sender wrote into its own payload.
                    var msg = new BroadcastMessage() { Address = address };
                    ReadInBuffer(ref msg);

                    _broadcastsReceived[address] = msg;
                    
                    OnBroadcastReceived?.Invoke(msg);
                }
            } while (networkEvent != NetworkEventType.Nothing);
        }

        private void WriteOutBuffer()
        {
            // Writes into a scratch array of k_MaxBroadcastMsgSize bytes, then trims the result to
            // writer.Position so that only the used bytes are broadcast.
            var temp = new byte[k_MaxBroadcastMsgSize];
            var writer = new NetworkWriter(temp);

            var address = "NULL";
            ushort port = 0;
            
            if (ChatServer.Instance != null)
            {
                address = UnityEngine.Network.player.ipAddress;
                port = (ushort)ChatServer.Instance.BindPort;
            }

            // The order is address, port, then data, and ReadInBuffer reads in that same order.
            // With the defaults this is the address string, the port 9999 as two bytes, then
            // "HELLO".
            writer.Write(address);
            writer.Write(port);
            writer.Write(_broadcastData);

            _msgOutBuffer = new byte[writer.Position];
            System.Buffer.BlockCopy(temp, 0, _msgOutBuffer, 0, (int)writer.Position);
        }

        private void ReadInBuffer(ref BroadcastMessage msg)
        {
            var reader = new NetworkReader(_msgInBuffer);
            msg.PacketAddress = reader.ReadString();
            msg.Port = reader.ReadUInt16();
            msg.Data = reader.ReadString();
        }

        private void OnDestroy()
        {
            // Releases the transport host only while it is running, like StopBroadcast but without
            // the logging or the flag reset.
            if (_isServer && _running && _hostId != -1)
            {
                NetworkTransport.StopBroadcastDiscovery();
                NetworkTransport.RemoveHost(_hostId);
            }

            if (_isClient && _running && _hostId != -1) NetworkTransport.RemoveHost(_hostId);
        }
    }
}
