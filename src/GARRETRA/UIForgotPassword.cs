/*
 * Shows a forgot-password popup with an email field, a confirm button and a close button. Init
 * must run before Open or Close, because it fetches the PopupAnimator they use and wires the close
 * paths. Open clears the field and pushes the back handler onto HardButtonManager. Close pops that
 * handler and raises OnClosed, and the 'Closed' animation event destroys the GameObject. Callers
 * read the typed address through Email and supply the confirm action.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIForgotPassword : MonoBehaviour
    {
        [SerializeField]
        private Button _confirmButton;
        [SerializeField]
        private Button _closeBtn;
        [SerializeField]
        private InputField _email;

        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animationEvent;
        public UnityAction OnClosed;
        private UnityAction OnHardBackButtonPressed;

        /// <summary>
        /// Reads the field directly, so it returns whatever is typed at the moment of the call.
        /// </summary>
        public string Email { get { return _email.text; } }

        private void OnDestroy()
        {
            _confirmButton = null;
            _closeBtn = null;
            _email = null;
            _anim = null;
        }

        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();

            _animationEvent = GetComponent<AnimationEventBroadcaster>();
            _animationEvent.OnEventRaises = OnEventRaises;

            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        public void Open()
        {
            if (_anim.IsOpen)
                return;

            // Each opening starts with an empty email field.
            ResetForm();

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();

            if (OnClosed != null)
                OnClosed();
        }

        public void SetConfirmBtnAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_confirmButton, Action);
        }

        public void SetCloseBtnAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_closeBtn, Action);
        }

        public void ResetForm()
        {
            _email.text = string.Empty;
        }

        void OnEventRaises(string eventKey)
        {
            // Any other key is ignored.
            if (eventKey == "Closed")
                Destroy(this.gameObject);
        }
    }
}
