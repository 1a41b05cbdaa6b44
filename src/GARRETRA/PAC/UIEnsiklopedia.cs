/*
 * Encyclopedia popup that shows one of four entry views at a time on a PopupAnimator panel. Each
 * Show method fills one view, activates it, hides the rest, pushes a back-button action and opens
 * the panel. ClosePanel pops that action, plays a click sound, closes the panel and raises
 * OnClosed. IsOpen guards turn a repeated open or close into a no-op, so each push is matched by
 * one pop.
 */
using UnityEngine;
using UnityEngine.UI;
using GARRETRA.Utility;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    public class UIEnsiklopedia : Singleton<UIEnsiklopedia>
    {
        [SerializeField] private UINewCharacter _character;
        [SerializeField] private UINewKartuKebaikan _kartuKebaikan;
        [SerializeField] private UINewTrivium _trivium;
        [SerializeField] private UIIslamicEncyclopedia _islamicEncyclopedia;

        [SerializeField] private Button _closePanelButton;
        [SerializeField] private ParticleSystem _splashHijau;
        [SerializeField] private AudioDetail _openSFX;

        private PopupAnimator _anim;

        public bool IsOpen => _anim.IsOpen;

        //customized function to handle hardware back button press
        private UnityEngine.Events.UnityAction OnHardBackButtonPressed;
        public UnityEngine.Events.UnityAction OnClosed;

        /// <summary>
        /// Closes the panel and hides the character view at startup. The close button and the back
        /// key both lead to ClosePanel; the back-key handler is built once here and reused by every
        /// Show.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            _character.gameObject.SetActive(false);
            _closePanelButton.SetButtonAction(ClosePanel);
            OnHardBackButtonPressed = HardButtonManager.CreateAction(ClosePanel);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _character = null;
            _kartuKebaikan = null;
            _trivium = null;
            _islamicEncyclopedia = null;

            _closePanelButton = null;
            _splashHijau = null;
            _openSFX = null;
            _anim = null;
        }

        /// <summary>
        /// Returns before pushing when the panel is already open, so a second request while open is
        /// dropped rather than replacing the shown entry.
        /// </summary>
        public void ShowCharacterEnsiklopedia(string title, string explanation, GameObject iconPrefab)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _character.InitView(title, explanation, iconPrefab);
            _character.gameObject.SetActive(true);
            _kartuKebaikan.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(false);
            _islamicEncyclopedia.gameObject.SetActive(false);

            _anim.Open();
        }

        /// <summary>
        /// Same sequence as the character entry, except this view takes a sprite icon instead of a
        /// prefab.
        /// </summary>
        public void ShowKartuKebaikanEnsiklopedia(string title, string explanation, Sprite icon)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _kartuKebaikan.InitView(title, explanation, icon);
            _kartuKebaikan.gameObject.SetActive(true);
            _character.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(false);
            _islamicEncyclopedia.gameObject.SetActive(false);

            _anim.Open();
        }

        public void ShowTriviumEnsiklopedia(string title, string explanation, Sprite icon)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _trivium.InitView(title, explanation, icon);
            _kartuKebaikan.gameObject.SetActive(false);
            _character.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(true);
            _islamicEncyclopedia.gameObject.SetActive(false);

            _anim.Open();
        }


        public void ShowIslamicEncyclopedia(string title, string explanation)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);

            _islamicEncyclopedia.InitView(title, explanation);
            _islamicEncyclopedia.gameObject.SetActive(true);
            _kartuKebaikan.gameObject.SetActive(false);
            _character.gameObject.SetActive(false);
            _trivium.gameObject.SetActive(false);

            _anim.Open();
        }

        /// <summary>
        /// Only the character and kartu kebaikan views are switched off here. The trivium and
        /// Islamic encyclopedia views stay active until the next Show hides them.
        /// </summary>
        public void ClosePanel()
        {
            if (!_anim.IsOpen) return;
            HardButtonManager.Instance.PopLastAction();
            AudioManager.Instance.PlaySFX("select", false);
            _character.gameObject.SetActive(false);
            _kartuKebaikan.gameObject.SetActive(false);
            _anim.Close();
            OnClosed?.Invoke();
        }

        /// <summary>
        /// Plays the green splash particles without checking IsOpen.
        /// </summary>
        public void PlaySplashHijau()
        {
            _splashHijau.Play();
        }
        
        public void PlaySFX()
        {
            AudioManager.Instance.PlaySFX(_openSFX, false);
        }

        public void Closed()
        {
        }
    }
}
