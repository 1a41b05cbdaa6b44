/*
 * Decoration that flips its animator's Enable flag on each Play and plays a sound for the new
 * state. It stores the flag in PlayerPrefs under a key built from the active scene name and the
 * object name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    public class TwoStateAnimationDecorationObjectHandler : DecorationObjectHandler, IPlayerPrefable
    {
        [SerializeField] AudioDetail _firstStateAudio;
        [SerializeField] AudioDetail _otherStateAudio;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _firstStateAudio = null;
            _otherStateAudio = null;
        }

        /// <summary>
        /// Two objects with the same name in the same scene share this key.
        /// </summary>
        private string DecorationKey => $"TwoStateDecorationObject_Enable_{SceneManager.GetActiveScene().name}_{gameObject.name}";

        public override void Play()
        {
            base.Play();

            var currentState = _animator.GetBool("Enable");

            _animator.SetBool("Enable", !currentState);

            // currentState holds the value from before the toggle, so turning on plays
            // _firstStateAudio and turning off plays _otherStateAudio.
            AudioManager.Instance.PlaySFX(currentState ?  _otherStateAudio : _firstStateAudio, false);
            Save(false);
        }

        public void Save(bool directSave)
        {
            var currentState = _animator.GetBool("Enable");

            PlayerPrefs.SetInt(DecorationKey, currentState ? 1 : 0);

            if (directSave)
                PlayerPrefs.Save();
        }

        public void Load()
        {
            // A missing key reads as 0, so the flag starts false.
            var activeState = (PlayerPrefs.GetInt(DecorationKey, 0) == 1 ? true : false);

            _animator.SetBool("Enable", activeState);
        }
    }
}
