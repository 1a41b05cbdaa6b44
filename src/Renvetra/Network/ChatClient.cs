/*
 * Wraps a UNET NetworkClient in a persistent singleton. Awake claims the instance, Start creates
 * the client and registers its handlers, and Connect, Login and Send forward to that client.
 * Incoming connect, disconnect, chat and user messages are unpacked and raised through the public
 * UnityAction fields, but only when a listener is assigned. Connect, Send and Login need Start to
 * have run first, because _client is null before then. Both quitting and destruction call
 * Shutdown, which disconnects.
 */
using Renvetra.Database.Model;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.Events;

namespace Renvetra.Network
{
    public class ChatClient : MonoBehaviour
    {
        /// <summary>
        /// Each callback is a single assignable delegate, so assigning a new one replaces the
        /// previous listener rather than adding to it.
        /// </summary>
        public UnityAction<Chat> OnChat;
        public UnityAction<User> OnLogin;
        public UnityAction OnConnect;
        public UnityAction OnDisconnect;

        /// <summary>
        /// The default id 2 is the same value Send hard-codes as the sender id.
        /// </summary>
        public User User = new User { Id = 2 };
        
        public static ChatClient Instance { get; private set; }

        #region Client

        private NetworkClient _client;

        #endregion

        #region Monobehaviour Callbacks

        private void Awake()
        {
            // A second instance destroys its own GameObject and returns before it can overwrite
            // Instance. The first instance keeps running.
            if(Instance != null && Instance != this)
            {
                Debug.LogError("More than one GameServer component in the scene.");
                Destroy(gameObject);
                return;
            }
            Instance = this;
            // Keeps the client alive across scene loads so the connection and callbacks persist.
            DontDestroyOnLoad(Instance.gameObject);
        }

        private void Start()
        {
            StartClient();
        }

        private void OnApplicationQuit()
        {
            Shutdown();
        }

        private void OnDestroy()
        {
            Shutdown();
        }

        #endregion

        #region Client Public Methods

        public void Connect(string host, int port)
        {
            _client.Connect(host, port);
        }

        public void Send(string message)
        {
            // The sender id is fixed at 2 rather than read from User.Id.
            _client.Send(ChatMessage.Type, new ChatMessage(2,message));
        }

        public void Login()
        {
            _client.Send(UserMessage.Type, new UserMessage(User));
        }

        #endregion

        #region Client Private Methods

        private void StartClient()
        {
            _client = new NetworkClient();

            _client.RegisterHandler(MsgType.Connect, PlayerConnected);
            _client.RegisterHandler(MsgType.Disconnect, PlayerDisconnected);
            _client.RegisterHandler(ChatMessage.Type, ChatReceived);
            // Handlers are keyed by message type id. Each one reads the payload and forwards it to
            // the matching public callback.
            _client.RegisterHandler(UserMessage.Type, LoginReceived);
            _client.RegisterHandler(MsgType.Error, OnError);
        }

        private void OnError(NetworkMessage netmsg)
        {
            var msg = netmsg.ReadMessage<ErrorMessage>();
            // Logs only the error code; the connection is not touched here.
            Debug.Log("ERROR: " + msg.errorCode + ":");
        }

        private void Shutdown()
        {
            // Guards the case where no client has been created yet.
            if(_client != null) _client.Disconnect();
        }

        private void LoginReceived(NetworkMessage netMsg)
        {
            var msg = netMsg.ReadMessage<UserMessage>();

            if(OnLogin != null) OnLogin(msg.Data);
        }

        private void ChatReceived(NetworkMessage netMsg)
        {
            var msg = netMsg.ReadMessage<ChatMessage>();

            if(OnChat != null) OnChat(msg.Data);
        }

        private void PlayerConnected(NetworkMessage netMsg)
        {
            if (OnConnect != null) OnConnect();
        }
        
        private void PlayerDisconnected(NetworkMessage netMsg)
        {
            if (OnDisconnect != null) OnDisconnect();
        }

        #endregion
    }
}
