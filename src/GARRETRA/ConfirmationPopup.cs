/*
 * Sets the text of a popup's message label and drops the label reference when the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    public class ConfirmationPopup : MonoBehaviour
    {
        [SerializeField]
        private Text _messageText;

        private void OnDestroy()
        {
            _messageText = null;
        }

        public void SetMessage(string message)
        {
            _messageText.text = message;
        }
    }
}
