using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// Voucher code entry popup. The caller sets what the submit button does and reads Voucher.
    /// </summary>
    public class UIInputVoucher : UIPopup
    {
        [SerializeField]
        private InputField _voucher;
        [SerializeField]
        private Button _submitBtn;

        /// <summary>
        /// The code as typed, trimmed of surrounding spaces.
        /// </summary>
        public string Voucher { get { return _voucher.text.Trim(); } }

        public void SetSubmitButton(UnityAction action)
        {
            UIUtility.SetButtonAction(_submitBtn, action);
        }
    }
}
