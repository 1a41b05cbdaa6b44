using TMPro;
using UnityEngine;

namespace Renvetra.UI
{
    /// <summary>
    /// One row of the chat list: the message text and the time it was sent.
    /// </summary>
    public class ChatRowLayout : MonoBehaviour
    {
        public TextMeshProUGUI TextLabel;
        public TextMeshProUGUI TimeLabel;

        public string text
        {
            get => TextLabel.text;
            set => TextLabel.text = value;
        }

        public string time
        {
            get => TimeLabel.text;
            set => TimeLabel.text = value;
        }
    }
}
