using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.Utility
{
    /// <summary>
    /// A yes/no question popup. Yes runs the action that was set; the close (No) button and back close it.
    /// </summary>
    public class UIConfirm : UIPopup
    {
        [SerializeField]
        private Text _message;

        [SerializeField]
        private Button _yesBtn;

        public void SetYesButtonAction(UnityAction action)
        {
            UIUtility.SetButtonAction(_yesBtn, action);
        }

        public void Open(string message)
        {
            _message.text = message;
            Open();
        }
    }
}
