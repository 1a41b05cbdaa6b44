/*
 * Shows a detail popup for one general encyclopedia entry: its title, explanation and icon. Init
 * fetches the animator and the broadcaster, makes sure the popup is closed, and wires the close
 * button and the hardware back handler. Open and Close check the animator's IsOpen, so the back
 * handler is pushed and popped in pairs. The 'Closed' animation event destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIGeneralEncyclopediaDetail : MonoBehaviour
    {
        [SerializeField]
        private Button _closeBtn;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _explanation;
        [SerializeField]
        private Image _icon;

        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animatorEventBroadcaster;
        public UnityAction OnClosed;
        public UnityAction OnHardBackButtonPressed;

        private void OnDestroy()
        {
            _closeBtn = null;
            _name = null;
            _explanation = null;
            _icon = null;
            _anim = null;
            _animatorEventBroadcaster = null;
        }

        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();
            // Close acts only if the animator already reports open, which leaves the popup closed
            // before its first use.
            Close();

            UIUtility.SetButtonAction(_closeBtn, Close);
            OnHardBackButtonPressed = () =>
            {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };
        }

        public void Open(string title, string explanation, Sprite icon)
        {
            if (_anim.IsOpen)
                return;

            _name.text = title;

            // A null or empty explanation clears the text, so no earlier entry's text stays on
            // screen.
            if (!string.IsNullOrEmpty(explanation))
            {
                _explanation.text = explanation;
            }
            else
            {
                _explanation.text = string.Empty;
            }

            _icon.sprite = icon;

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            // Unlike the other popups, this Close raises no OnClosed.
            _anim.Close();
        }

        void OnEventRaises(string key)
        {
            switch (key)
            {
                case "Closed":
                    Destroy(this.gameObject);
                    break;
                default:
                    break;
            }
        }
    }
}
