/*
 * A registration popup with email, password and confirm-password fields, opened and closed through
 * a PopupAnimator. Open pushes a Close handler on HardButtonManager and Close pops it, both
 * guarded by the animator's open state. Init must run before either method. The caller supplies
 * the register button's action. The object destroys itself when the animator reports Closed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIRegister : MonoBehaviour
    {
        [SerializeField]
        private Button _registerBtn;

        [SerializeField]
        private Button _closeBtn;

        [SerializeField]
        private InputField _email;

        [SerializeField]
        private InputField _password;

        [SerializeField]
        private InputField _confirmPassword;

        /// <summary>
        /// These return the fields' current text directly; nothing is checked or trimmed here.
        /// </summary>
        public string Email { get { return _email.text; } }
        public string Password  { get { return _password.text; } }
        public string ConfirmPassword { get { return _confirmPassword.text; } }

        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animationEvent;

        public UnityAction OnClosed;

        private UnityAction OnHardBackButtonPressed;

        private void OnDestroy()
        {
            _registerBtn = null;
            _closeBtn = null;
            _email = null;
            _password = null;
            _confirmPassword = null;
            _anim = null;
        }

        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            // Sets the animator closed directly instead of through Close, so no back-button entry
            // is popped during setup.
            _anim.Close();

            _animationEvent = GetComponent<AnimationEventBroadcaster>();
            _animationEvent.OnEventRaises = OnEventRaises;        

            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        public void Open()
        {
            if (_anim.IsOpen) return;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen) return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();

            if (OnClosed != null)
                OnClosed();
        }

        public void SetRegisterBtnAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_registerBtn, Action);
        }

        public void SetCloseBtnAction(UnityAction Action)
        {
            UIUtility.SetButtonAction(_closeBtn, Action);
        }

        /// <summary>
        /// Only the text is cleared; the popup's open state and button actions are left as they
        /// are.
        /// </summary>
        public void ResetForm()
        {
            _email.text = string.Empty;
            _password.text = string.Empty;
            _confirmPassword.text = string.Empty;
        }

        /// <summary>
        /// Destroying on the animator's Closed event lets the closing animation play out. After
        /// that the object is gone, so this form cannot be reopened and a new instance is needed.
        /// </summary>
        private void OnEventRaises(string eventKey)
        {
            if (eventKey == "Closed")
            {
                Destroy(gameObject);
            }
        }
    }

}//namespace GARRETRA
