using Renvetra.Database.Model;
using Renvetra.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;

namespace Renvetra.Network
{
    public class ChatServer : MonoBehaviour
    {
        public static ChatServer Instance { get; private set; }
        
        public string Ip => UnityEngine.Network.player.ipAddress;
        public int BindPort = 9999;
        
        public UnityAction<Chat> OnChat;
        public UnityAction<User> OnLogin;
        public UnityAction<User> OnLogOut;
        
        /// <summary>
        /// Used to update the message list.
        /// </summary>
        public ChatList ChatList;
        
        /// <summary>
        /// Each connected users stored as a connection id.
        /// </summary>
        private readonly Dictionary<int, User> _userTable = new Dictionary<int, User>();
        private readonly Dictionary<User, int> _idTable = new Dictionary<User, int>();
        
        private Discovery _discovery;
        
        /// <summary>
        /// The first instance keeps Instance; a later one logs and destroys its own GameObject
        /// before claiming it.
        /// </summary>
        private void Awake()
        {
            // Don't allow more than one instance of this script
            if (Instance != null && Instance != this)
            {
                Debug.LogError($"More than one GameServer component in the scene.");
                Destroy(gameObject);
                
                return;
            }

            // Set the instance to this object
            Instance = this;
            
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            StartServer();
        }

        private void OnApplicationQuit()
        {
            Shutdown();
        }

        private void OnDestroy()
        {
            // A duplicate being destroyed must not shut down the networking still used by the live
            // instance.
            if (Instance != this) return;
            
            Shutdown();
        }

        /// <summary>
        /// Send a message to all connected clients.
        /// </summary>
        /// <param name="message"></param>
        public void Send(string message)
        {
            // Messages sent from here always carry user id 1. ChatList compares ids to pick the
            // row side, so this id must differ from the caller's id to show as outgoing.
            var msg = new ChatMessage(1, message);
            
            foreach (var conn in NetworkServer.connections
            )
            {
                // The connections list can hold null slots, which are skipped.
                if (conn == null) continue;
                
                conn.Send(ChatMessage.Type, msg);
            }
            
            // The loop only sends to connections, so the local list gets the message here.
            ChatList.Insert(msg.Data);
        }

        /// <summary>
        /// Start listening.
        /// </summary>
        private void StartServer()
        {
            // Messages from clients
            NetworkServer.RegisterHandler(MsgType.Disconnect, PlayerDisconnected);
            NetworkServer.RegisterHandler(MsgType.Error, GameServerError);
            // Handlers are registered before Listen so no early message arrives without one.
            NetworkServer.RegisterHandler(ChatMessage.Type, ChatReceived);
            NetworkServer.RegisterHandler(UserMessage.Type, LoginReceived);
            
            // A bind failure throws out of Start, so discovery is never started.
            if (!NetworkServer.Listen(Ip, BindPort))
            {
                throw new Exception($"Failed to bind to ip {Ip} port {BindPort}");
            }

            Debug.Log($"Chat server is listening on {Ip} port {BindPort}");
            Debug.Log(NetworkServer.serverHostId);

            // Clients on the network hear the server through its discovery, if it has one (one set to
            // listen stays a listener).
            _discovery = GetComponent<Discovery>();
            // A Discovery already acting as a client is left alone. IsServer must be set before
            // Initialize, which only starts broadcasting when it is set.
            if (_discovery != null && !_discovery.IsClient)
            {
                _discovery.IsServer = true;
                _discovery.Initialize();
            }
        }

        /// <summary>
        /// Shut down server.
        /// </summary>
        private void Shutdown()
        {
            if (_discovery != null && _discovery.Running) _discovery.StopBroadcast();
            NetworkServer.ClearHandlers();
            NetworkServer.DisconnectAll();
            NetworkServer.Reset();
        }

        /// <summary>
        /// New user connection received.
        /// </summary>
        /// <param name="netMsg"></param>
        private void LoginReceived(NetworkMessage netMsg)
        {
            var msg = netMsg.ReadMessage<UserMessage>();
            
            // Both tables are kept as inverse maps; PlayerDisconnected removes from both, so any
            // new write must touch both.
            _userTable[netMsg.conn.connectionId] = msg.Data;
            _idTable[msg.Data] = netMsg.conn.connectionId;

            // The latest login becomes the ChatList caller, which decides which rows show as
            // incoming.
            ChatList.Caller = msg.Data;

            OnLogin?.Invoke(msg.Data);
        }

        /// <summary>
        /// Message received from any connections.
        /// </summary>
        /// <param name="netMsg"></param>
        private void ChatReceived(NetworkMessage netMsg)
        {
            var msg = netMsg.ReadMessage<ChatMessage>();
            
            ChatList.Insert(msg.Data);
            
            OnChat?.Invoke(msg.Data);
        }

        /// <summary>
        /// A client has errors so the server will disconnect.
        /// </summary>
        /// <param name="netMsg"></param>
        private void GameServerError(NetworkMessage netMsg)
        {
            var playerId = netMsg.conn.connectionId;
            var msg = netMsg.ReadMessage<ErrorMessage>();
            // The raw code is cast to NetworkError so the log shows a readable name.
            var type = (NetworkError) msg.errorCode;

            Debug.LogError($"[ ERROR ] Player ID: {playerId} TypeCode: {type}");
        }

        /// <summary>
        /// A client was disconnected.
        /// </summary>
        /// <param name="netMsg"></param>
        private void PlayerDisconnected(NetworkMessage netMsg)
        {
            var playerId = netMsg.conn.connectionId;

            // A connection that never logged in has no entry, so it is ignored and OnLogOut is not
            // raised.
            if (!_userTable.ContainsKey(playerId)) return;
            
            var user = _userTable[playerId];

            _userTable.Remove(playerId);
            _idTable.Remove(user);
            
            OnLogOut?.Invoke(user);
        }
    }
}
