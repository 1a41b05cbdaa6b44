/*
 * A popup that shows an icon and a message and destroys itself once its animator reports Closed.
 * Open and Close run Init themselves when needed, so callers may skip it. Each Open pushes a
 * back-button handler on HardButtonManager and counts it in _pushedCount. Each Close pops one
 * counted entry, so two Opens need two Closes to clear both entries.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UISelamat : MonoBehaviour
    {
        [SerializeField]
        private Text _message;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Button _closeBtn;

        public UnityAction OnClosed;
        public UnityAction OnHardBackButtonPressed;

        public UnityAction OnHardBackButtonCreditPanelPressed;

        private bool _initialized;
        private int _pushedCount;
        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animatorEventBroadcaster;

        private void OnDestroy()
        {
            _message = null;
            _icon = null;
            _closeBtn = null;
            _anim = null;
            _animatorEventBroadcaster = null;
        }

        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();

            _anim.Close();

            // Close runs before the select sound here, the reverse of the hardware back handler
            // below; both paths end in the same Close.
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

        private void OnEventRaises(string key)
        {
            if (key == "Closed")
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// There is no open-state guard, so calling this while the popup is already open pushes
        /// another entry; for example, two Opens leave a count of 2.
        /// </summary>
        public void Open(Sprite icon, string message)
        {
            if (!_initialized)
                Init();
                                
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _pushedCount++;

            _icon.sprite = icon;
            _message.text = message;
            _anim.Open();
        }

        public void Close()
        {
            if (!_initialized)
                Init();

            // Pops only while this popup still has an entry pushed, so a Close without a matching Open
            // leaves other screens' entries in place.
            if (_pushedCount > 0)
            {
                _pushedCount--;
                HardButtonManager.Instance.PopLastAction();
            }

            // OnClosed fires on every call, even when no entry was popped.
            _anim.Close();
            if (OnClosed != null)
                OnClosed();
        }
    }
}
