/*
 * A generic popup that opens and closes through a PopupAnimator and keeps the hardware back action
 * in step: Open pushes a Close handler on HardButtonManager and Close pops it. Init must run
 * first; until then, Open and Close log an error through the Initialized getter and do nothing.
 * When the animator raises its Closed event, the object destroys itself unless _destroyOnClosed is
 * cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIPopup : MonoBehaviour
    {
        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private bool _destroyOnClosed = true;

        private AnimationEventBroadcaster _animatorEventBroadcaster;
        private PopupAnimator _anim;

        private bool _initialized;
        /// <summary>
        /// Reading this property logs an error whenever it is false, so each guard in Open and
        /// Close reports calls made before Init.
        /// </summary>
        private bool Initialized { get { if(!_initialized) Debug.LogError("popup hasn't initialized yet"); return _initialized; } set { _initialized = value; } }

        private UnityAction OnHardBackButtonPressed;
        public UnityAction OnOpened;
        public UnityAction OnClosed;

        private void OnDestroy()
        {
            _animatorEventBroadcaster = null;
            _anim = null;
            _closeButton = null;
        }

        [ContextMenu("Init")]
        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();
            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);

            if (_closeButton)
                UIUtility.SetButtonAction(_closeButton, Close);

            // Calls the animator directly rather than Close, so setup does not pop a back-button
            // entry it never pushed.
            _anim.Close();
            Initialized = true;
        }

        [ContextMenu("Open")]
        public void Open()
        {
            if (!Initialized || _anim.IsOpen) return;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();

            if (OnOpened != null)
                OnOpened();
        }

        [ContextMenu("Close")]
        public void Close()
        {
            if (!Initialized || !_anim.IsOpen) return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();
            if (OnClosed != null)
                OnClosed();
        }

        /// <summary>
        /// Destroying on the Closed event, rather than in Close, lets the closing animation finish
        /// first.
        /// </summary>
        private void OnEventRaises(string key)
        {
            if (key == "Closed" && _destroyOnClosed)
            {
                Destroy(gameObject);
            }
        }
    }
}
