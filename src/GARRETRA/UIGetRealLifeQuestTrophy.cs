/*
 * Shows a trophy popup for a completed real-life task, with confetti particles and a sound. Init
 * must run first, to fetch the PopupAnimator and wire the close button and the hardware back
 * handler. Open and Close pair the push and pop on HardButtonManager by checking the animator's
 * IsOpen. PlayBurst1, PlayBurst2, PlaySFX and Closed are public but have no callers in this class;
 * Closed raises OnClosed and then destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class UIGetRealLifeQuestTrophy : MonoBehaviour
    {
        [SerializeField]
        private Text _taskTitleHolder;
        [SerializeField]
        private Button _closeBtn;
        [SerializeField]
        private ParticleSystem[] _burst1Particles;
        [SerializeField]
        private ParticleSystem[] _burst2Particles;
        [SerializeField]
        private AudioDetail _confettiSFX;

        private PopupAnimator _anim;
        public UnityAction OnClosed;
        public UnityAction OnHardBackButtonPressed;

        private void OnDestroy()
        {
            _taskTitleHolder = null;
            _closeBtn = null;
            _burst1Particles = null;
            _burst2Particles = null;
            _confettiSFX = null;
            _anim = null;
        }

        public void Init()
        {
            _anim = GetComponent<PopupAnimator>();
            // Close does nothing unless the animator reports open, so the popup starts closed.
            Close();

            UIUtility.SetButtonAction(_closeBtn, Close);
            OnHardBackButtonPressed = () =>
            {
                AudioManager.Instance.PlaySFX("select");
                Close();
            };
        }

        public void Open(string task)
        {
            if (_anim.IsOpen)
                return;

            _taskTitleHolder.text = task;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _anim.Open();
        }

        public void Close()
        {
            if (!_anim.IsOpen)
                return;

            HardButtonManager.Instance.PopLastAction();
            _anim.Close();
        }

        public void PlayBurst1()
        {
            // Plays each particle system in the group; an empty array plays nothing.
            foreach (var particle in _burst1Particles)
            {
                particle.Play();
            }
        }

        public void PlayBurst2()
        {
            foreach (var particle in _burst2Particles)
            {
                particle.Play();
            }
        }

        public void PlaySFX()
        {
            AudioManager.Instance.PlaySFX(_confettiSFX);
        }

        public void Closed()
        {
            // Listeners run before the Destroy call, while the object still exists.
            if (OnClosed != null)
                OnClosed();
            Destroy(this.gameObject);
        }
    }
}
