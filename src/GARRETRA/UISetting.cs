using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    /// <summary>
    /// The settings popup: the auto-dialog switch. Destroys itself once its close animation has played.
    /// </summary>
    public class UISetting : MonoBehaviour
    {
        [SerializeField]
        private Toggle _autoDialogToggle;

        [SerializeField]
        private Button _closeBtn;

        public UnityAction OnOpened;
        public UnityAction OnClosed;
        public UnityAction<bool> OnAutoDialogChanged;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;

        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            GetComponent<AnimationEventBroadcaster>().OnEventRaises = OnEventRaises;

            UIUtility.SetButtonAction(_closeBtn, Close);
            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
            _autoDialogToggle.onValueChanged.AddListener((isOn) =>
            {
                if (OnAutoDialogChanged != null)
                    OnAutoDialogChanged(isOn);
            });
        }

        public void OpenSettingPanel(bool isAutoDialogOn)
        {
            if (_anim.IsOpen)
                return;

            // Shows the saved value without reporting it as a change.
            UnityAction<bool> onChanged = OnAutoDialogChanged;
            OnAutoDialogChanged = null;
            _autoDialogToggle.isOn = isAutoDialogOn;
            OnAutoDialogChanged = onChanged;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();

            if (OnOpened != null)
                OnOpened();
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
