/*
 * Shows a popup that reports an amount of Energi Kebaikan gained along with the current total.
 * Open runs Init if needed, fills the score view and the message, pushes a back handler onto
 * HardButtonManager and starts the PopupAnimator. Close pops that handler, plays the close
 * animation and raises OnClosed. The AnimationEventBroadcaster reports animation keys back:
 * 'Opened' plays the opening sound and 'Closed' destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIEnergiKebaikan : MonoBehaviour
    {
        [SerializeField]
        private Text _energiKebaikanText;
        [SerializeField]
        private Button _closeBtn;
        [SerializeField]
        private AudioDetail _openSFX;
        [SerializeField]
        private MiniGame.DefaultScoreView _score;

        /// <summary>
        /// Set by Init; Open and Close both check it, so either can be the first call made on a
        /// fresh instance.
        /// </summary>
        private bool _initialized = false;
        private bool _backActionPushed = false;
        private PopupAnimator _anim;
        private AnimationEventBroadcaster _animatorEventBroadcaster;

        public UnityAction OnClosed;
        public UnityAction OnHardBackButtonPressed;

        private void OnDestroy()
        {
            _energiKebaikanText = null;
            _closeBtn = null;
            _openSFX = null;
            _score = null;
            _anim = null;
            _animatorEventBroadcaster = null;
        }

        public void Init()
        {
            _animatorEventBroadcaster = GetComponent<AnimationEventBroadcaster>();
            _animatorEventBroadcaster.OnEventRaises = OnEventRaises;

            _anim = GetComponent<PopupAnimator>();
            // Puts the popup in its closed state before the first Open.
            _anim.Close();

            // The button closes first and then plays 'select'; the hardware back handler below
            // plays the sound first.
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
            _initialized = true;
        }

        void OnEventRaises(string key)
        {
            switch (key)
            {
                case "Closed":
                    Destroy(this.gameObject);
                    break;
                case "Opened":
                    AudioManager.Instance.PlaySFX(_openSFX);
                    break;
                default:
                    break;
            }
        }

        public void Open(int energiKebaikan, int currentEnergiKebaikan)
        {
            if (!_initialized)
                Init();

            // Example: Open(5, 120) shows 120 in the score view and '5 Energi Kebaikan!' in the
            // text.
            _score.Score = currentEnergiKebaikan;
            _score.UpdateView();

            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _backActionPushed = true;
            _energiKebaikanText.text = string.Format("{0} Energi Kebaikan!", energiKebaikan);

            _anim.Open();
        }

        public void Close()
        {
            if (!_initialized)
                Init();

            // Pops the back action only once for each Open, so a repeated Close leaves other
            // screens' back actions in place.
            if (_backActionPushed)
            {
                HardButtonManager.Instance.PopLastAction();
                _backActionPushed = false;
            }
            _anim.Close();

            // Raised at once, before the close animation reports 'Closed' and the object is
            // destroyed.
            if (OnClosed != null)
                OnClosed();
        }
    }
}
