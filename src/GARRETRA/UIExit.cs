/*
 * Runs an exit-confirmation panel by setting the Animator bool 'Open'. The panel has a message, a
 * smaller message, and confirm and cancel buttons. Callers fill the text with InitView and supply
 * the button actions. IsOpen is tracked locally, and unlike the popups above, this panel uses no
 * back-button stack.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIExit : MonoBehaviour
    {
        [SerializeField]
        private Animator _panel;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Text _smallMessage;
        [SerializeField]
        private Button _confirmExitBtn;
        [SerializeField]
        private Button _cancelExitBtn;

        private bool _isOpen;
        private const string _openAnimKey = "Open";

        public UnityAction OnClosed;

        public bool IsOpen { get { return _isOpen; } }

        void Awake()
        {
            _isOpen = false;
            // Starts closed; Close also raises OnClosed if a handler is already attached at this
            // point.
            Close();
        }

        private void OnDestroy()
        {
            _panel = null;
            _message = null;
            _smallMessage = null;
            _confirmExitBtn = null;
            _cancelExitBtn = null;
        }

        public void InitView(string message, string smallMessage)
        {
            _message.text = message;
            _smallMessage.text = smallMessage;
        }

        public void SetConfirmExitBtnAction(UnityAction action)
        {
            // Clearing the listeners first means only the latest action runs on each click; the
            // action runs before the 'select' sound.
            _confirmExitBtn.onClick.RemoveAllListeners();
            _confirmExitBtn.onClick.AddListener(() =>
            {
                action.Invoke();
                AudioManager.Instance.PlaySFX("select");
            });
        }

        public void SetCancelExitBtnAction(UnityAction action)
        {
            _cancelExitBtn.onClick.RemoveAllListeners();
            _cancelExitBtn.onClick.AddListener(() =>
            {
                action.Invoke();
                AudioManager.Instance.PlaySFX("select");
            });
        }

        public void Open()
        {
            _isOpen = true;
            _panel.SetBool(_openAnimKey, true);
        }

        /// <summary>
        /// There is no open check here, so every call raises OnClosed, even when the panel is
        /// already closed.
        /// </summary>
        public void Close()
        {
            _isOpen = false;
            _panel.SetBool(_openAnimKey, false);

            if (OnClosed != null)
                OnClosed();
        }
    }
}
