/*
 * Provides a standalone send box. Each edit enables the button only while the field has text, and
 * pressing the button hands the text to ChatServer.Send, clears the field and disables the button.
 */
using Renvetra.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Renvetra.UI
{
    public class ChatSender : MonoBehaviour
    {
        public InputField InputText;
        public Button SendButton;

        private void Start()
        {
            SendButton.onClick.AddListener(Send);
            // Re-evaluates the button on every edit, so once the user has typed, an empty field
            // cannot be sent.
            InputText.onValueChanged.AddListener(str => SendButton.interactable = !string.IsNullOrEmpty(str));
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
