using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.Utility
{
    /// <summary>
    /// A yes/no question popup. Yes runs the action that was set; No and back close it. Destroys itself
    /// once its close animation has played.
    /// </summary>
    public class UIConfirm : MonoBehaviour
    {
        [SerializeField]
        private Text _message;

        [SerializeField]
        private Button _yesBtn;

        [SerializeField]
        private Button _noBtn;

        public UnityAction OnClosed;

        private PopupAnimator _anim;
        private UnityAction OnHardBackButtonPressed;

        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            GetComponent<AnimationEventBroadcaster>().OnEventRaises = OnEventRaises;

            UIUtility.SetButtonAction(_noBtn, Close);
            OnHardBackButtonPressed = UIUtility.GenerateButtonAction(Close);
        }

        public void SetYesButtonAction(UnityAction action)
        {
            UIUtility.SetButtonAction(_yesBtn, action);
        }

        public void Open(string message)
        {
            if (_anim.IsOpen)
                return;

            _message.text = message;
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
