/*
 * Shows an information popup with a message and a close button, set up on the first Open or Close.
 * Unlike the other popups, it takes its PopupAnimator and AnimationEventBroadcaster from inspector
 * fields instead of GetComponent. Open pushes the hardware back handler onto HardButtonManager.
 * Close pops it, starts the close animation and raises OnClosed, and the 'Closed' animation event
 * destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIInfo : MonoBehaviour
    {
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Button _closeBtn;
        [SerializeField]
        private PopupAnimator _anim;
        [SerializeField]
        private AnimationEventBroadcaster _animationEvent;
        public UnityAction OnClosed;
        public UnityAction OnHardBackButtonPressed;
        private bool _initilized = false;
        /// <summary>
        /// Set by Close and cleared by Open, so pressing both the close button and the hardware
        /// back key pops only one back action.
        /// </summary>
        private bool _closing = false;

        void Awake()
        {
        }

        private void OnDestroy()
        {
            _message = null;
            _closeBtn = null;
            _anim = null;
            _animationEvent = null;
        }

        public void Init()
        {
            _anim.Close();

            // The button closes first and then plays its sound; the hardware back handler plays
            // the sound first.
            UIUtility.SetButtonAction(_closeBtn, () =>
            {
                Close();
                AudioManager.Instance.PlaySFX("select");
            });

            OnHardBackButtonPressed = () =>
            {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };

            _animationEvent.OnEventRaises = OnEventRaises;
            _initilized = true;
        }

        void OnEventRaises(string eventKey)
        {
            if (eventKey == "Closed")
                Destroy(this.gameObject);
        }

        public void Open(string message)
        {
            if (!_initilized)
                Init();

            _closing = false;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _message.text = message;
            _anim.Open();
        }

        /// <summary>
        /// A repeated Close before the next Open is ignored.
        /// </summary>
        public void Close()
        {
            if (_closing)
                return;
            _closing = true;

            if (!_initilized)
                Init();

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();

            if (OnClosed != null)
                OnClosed();
        }
    }
}
