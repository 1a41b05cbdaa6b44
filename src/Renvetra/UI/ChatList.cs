/*
 * Shows the conversation as a list of rows and sends typed text through ChatServer. Insert picks
 * one of four row prefabs. The choice depends on whether the message is from the Caller, and on
 * whether the previous row came from the same side. Insert then sets the row's text and time and
 * updates the header time.
 */
using Renvetra.Database.Model;
using Renvetra.Network;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Renvetra.UI
{
    public class ChatList : MonoBehaviour
    {
        [Space]
        public Text HeaderText;
        public Text HeaderTime;
        
        [Space]
        public InputField InputText;
        public Button SendButton;
        
        [Space]
        public Transform ListContent;

        public Transform IncomingPrefab;
        public Transform IncomingExPrefab;
        public Transform OutgoingPrefab;
        public Transform OutgoingExPrefab;
        
        /// <summary>
        /// Holds the side of the last inserted row. Before any insert it holds the default
        /// Direction value.
        /// </summary>
        private Direction _lastDirection;
        
        /// <summary>
        /// Acts as a placeholder until ChatServer.LoginReceived assigns the logged-in user to
        /// Caller.
        /// </summary>
        private User _user = new User
        {
            Id = 2,
            Name = "UNDEFINED"
        };
        
        public User Caller
        {
            get => _user;
            set
            {
                _user = value;
                
                HeaderText.text = _user.Name;
            }
        }

        private void Start()
        {
            HeaderText.text = Caller.Name;
            HeaderTime.text = string.Empty;
            
            SendButton.onClick.AddListener(Send);

            SendButton.interactable = false;
            InputText.onValueChanged.AddListener(str => SendButton.interactable = !string.IsNullOrEmpty(str));
        }

        public void Insert(Chat msg)
        {
            Transform prefab;
            
            // A message whose UserId equals the Caller's id counts as incoming, and any other as
            // outgoing. ChatServer.Send uses id 1, so with the placeholder id 2 those messages
            // show as outgoing.
            var direction = msg.UserId == Caller.Id ? Direction.Incoming : Direction.Outgoing;
            
            if (direction == Direction.Incoming)
            {
                // Consecutive rows from the same side use the Ex prefab. For example, two incoming
                // messages in a row give IncomingPrefab, then IncomingExPrefab.
                prefab = direction == _lastDirection ? IncomingExPrefab : IncomingPrefab;
            }
            else if (direction == Direction.Outgoing)
            {
                prefab = direction == _lastDirection ? OutgoingExPrefab : OutgoingPrefab;
            }
            else
            {
                return;
            }
            
            _lastDirection = direction;
            
            var row = Instantiate(prefab);
            var layout = row.GetComponent<ChatRowLayout>();
            
            layout.text = msg.Message;
            // Uses a 12-hour clock with AM or PM, for example "02:05 PM".
            layout.time = msg.Time.ToString("hh:mm tt");
            
            row.SetParent(ListContent, false);

            HeaderTime.text = $"today at {layout.time}";
        }
        
        /// <summary>
        /// Sends a message to the server and gets it back.
        /// </summary>
        private void Send()
        {
            ChatServer.Instance.Send(InputText.text);
            InputText.text = string.Empty;
            SendButton.interactable = false;
        }
    }
}
