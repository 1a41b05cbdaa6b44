/*
 * Shows one shared error popup with a message and a close button, built on the Singleton base.
 * Awake sets up the PopupAnimator, the animation broadcaster and both close paths. Open and Close
 * check IsOpen, so each push of the back handler onto HardButtonManager is matched by one pop. No
 * animation event is handled, so closing leaves the object in place for the next error.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIErrorMessage : Singleton<UIErrorMessage>
    {
        [SerializeField]
        private Text _messageHolder;
        [SerializeField]
        private Button _closeBtn;
        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animationEvent;
        public UnityAction OnClosed;
        private UnityAction OnHardBackButtonPressed;

        public bool IsOpen { get { return _anim.IsOpen; } }

        protected override void Awake()
        {
            // Runs the Singleton setup before the rest of the component's setup.
            base.Awake();
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            _animationEvent = GetComponent<AnimationEventBroadcaster>();
            _animationEvent.OnEventRaises = OnEventRaises;

            UIUtility.SetButtonAction(_closeBtn, Close);
            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _messageHolder = null;
            _closeBtn = null;
            _anim = null;
            _animationEvent = null;
        }

        public void Open(string message)
        {
            // While a message is showing, a new Open is dropped and does not replace the text.
            if (IsOpen)
                return;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _messageHolder.text = message;
            _anim.Open();
        }

        public void Close()
        {
            if (!IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();

            if (OnClosed != null)
                OnClosed();
        }

        void OnEventRaises(string eventKey)
        {
        }
    }
}
