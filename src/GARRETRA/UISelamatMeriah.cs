/*
 * A popup that shows a message, plays a sound when its animator reports Opened, and destroys
 * itself on Closed. Open and Close run Init on demand. Each Open pushes a back-button handler on
 * HardButtonManager and increments _pushedCount. Each Close pops one entry while that count is
 * above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UISelamatMeriah : MonoBehaviour
    {
        [SerializeField]
        private Text _messageHolder;

        [SerializeField]
        private Button _closeBtn;

        [SerializeField]
        private AudioDetail _openSFX;

        public UnityAction OnClosed;
        public UnityAction OnHardBackButtonPressed;

        private bool _initialized;
        private int _pushedCount;
        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animatorEventBroadcaster;

        private void OnDestroy()
        {
            _messageHolder = null;
            _closeBtn = null;
            _openSFX = null;
            _anim = null;
            _animatorEventBroadcaster = null;
        }

        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();

            _anim.Close();

            // The close button runs Close before the select sound, while the hardware back handler
            // plays the sound first.
            UIUtility.SetButtonAction(_closeBtn,
            delegate {
                Close();
                AudioManager.Instance.PlaySFX("select");
            });

            OnHardBackButtonPressed = delegate {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };
            _initialized = true;
        }

        /// <summary>
        /// The open sound is tied to the animator's Opened event rather than to Open, so it plays
        /// when the opening animation reaches that event.
        /// </summary>
        private void OnEventRaises(string key)
        {
            if (key == "Closed")
            {
                Destroy(gameObject);
            }
            else if (key == "Opened")
            {
                AudioManager.Instance.PlaySFX(_openSFX);
            }
        }

        /// <summary>
        /// There is no open-state guard: opening twice pushes two entries, and the second call
        /// replaces the message text.
        /// </summary>
        public void Open(string message)
        {
            if (!_initialized)
                Init();

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _pushedCount++;
            _messageHolder.text = message;

            _anim.Open();
        }

        public void Close()
        {
            if(!_initialized)
                Init();

            // Pops only the entries this popup pushed, so extra Close calls leave the back-button
            // stack in step.
            if (_pushedCount > 0)
            {
                _pushedCount--;
                HardButtonManager.Instance.PopLastAction();
            }

            // OnClosed fires on every call, even when the count is already zero.
            _anim.Close();
            if (OnClosed != null)
                OnClosed();
        }
    }
}
