using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// Voucher code entry popup. The caller sets what the submit button does and reads Voucher. It
    /// destroys itself after its close animation.
    /// </summary>
    public class UIInputVoucher : MonoBehaviour
    {
        [SerializeField]
        private InputField _voucher;
        [SerializeField]
        private Button _submitBtn;
        [SerializeField]
        private Button _closeBtn;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;
        public UnityAction OnClosed;

        /// <summary>
        /// The code as typed, trimmed of surrounding spaces.
        /// </summary>
        public string Voucher { get { return _voucher.text.Trim(); } }

        private void OnDestroy()
        {
            _voucher = null;
            _submitBtn = null;
            _closeBtn = null;
            _anim = null;
        }

        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            GetComponent<AnimationEventBroadcaster>().OnEventRaises = OnEventRaises;

            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
            UIUtility.SetButtonAction(_closeBtn, Close);
        }

        public void SetSubmitButton(UnityAction action)
        {
            UIUtility.SetButtonAction(_submitBtn, action);
        }

        public void Open()
        {
            if (_anim.IsOpen)
                return;

            _voucher.text = string.Empty;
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

        private void OnEventRaises(string eventKey)
        {
            if (eventKey == "Closed")
                Destroy(gameObject);
        }
    }
}
