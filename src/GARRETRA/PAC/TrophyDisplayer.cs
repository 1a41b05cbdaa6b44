/*
 * Shows a single trophy popup on a PopupAnimator panel. Each Show method switches on one of five
 * trophy views, fills its text where it has any, registers a back-button handler and opens the
 * panel. CloseTrophyPanel removes that handler, plays a click sound, closes the panel and raises
 * OnClosed. Both directions are guarded by IsOpen, so a Show while the panel is open, or a Close
 * while it is closed, does nothing. The burst and sound methods are separate public entry points
 * that only play the confetti effects.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    public class TrophyDisplayer : Singleton<TrophyDisplayer>
    {
        [SerializeField] private Button _closePanelButton;
        [SerializeField] private ParticleSystem[] _burst1Particles;
        [SerializeField] private ParticleSystem[] _burst2Particles;
        [SerializeField] private AudioDetail _confettiSFX;

        [SerializeField, Header("Trophy")] private UITextGetTrophy _getBookTrophy;
        [SerializeField] private UITextGetTrophy _getMiniGameTrophy;
        [SerializeField] private UITextGetTrophy _getQuizTrophy;
        [SerializeField] private UITextGetTrophy _getTriviaTrophy;
        [SerializeField] private GameObject _toyBoxTrophy;

        /// <summary>
        /// Fetched from this GameObject in Awake and read by every public method, so if no
        /// PopupAnimator is present, Awake already throws on the Close call.
        /// </summary>
        private PopupAnimator _anim;

        public bool IsOpen => _anim.IsOpen;

        //customized function to handle hardware back button press
        private UnityEngine.Events.UnityAction OnHardBackButtonPressed;
        public UnityEngine.Events.UnityAction OnClosed;
        /// <summary>
        /// Closes the panel at startup so IsOpen starts false, and wires the on-screen close
        /// button. It builds the back-button handler once, so the same delegate is pushed on every
        /// Show.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _anim = GetComponent<PopupAnimator>();
            _anim.Close();
            _closePanelButton.onClick.AddListener(CloseTrophyPanel);
            OnHardBackButtonPressed = () =>
            {
                AudioManager.Instance.PlaySFX("select", false);
                CloseTrophyPanel();
            };
            
        }

        private void Start()
        {
        }

        /// <summary>
        /// After base cleanup, drops all references; any later call to the public methods fails on
        /// the null _anim.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _closePanelButton = null;

            _burst1Particles = null;
            _burst2Particles = null;

            _confettiSFX = null;

            _getBookTrophy = null;
            _getMiniGameTrophy = null;
            _getQuizTrophy = null;
            _getTriviaTrophy = null;

            _toyBoxTrophy = null;

            _anim = null;
        }

        /// <summary>
        /// Returns before pushing when the panel is already open, so an open panel never holds two
        /// back-button entries. The other four views are switched off so only the book trophy
        /// shows, and its title is set before the panel animates open.
        /// </summary>
        public void ShowTrophyBook(string episodeTitle)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _getBookTrophy.gameObject.SetActive(true);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getQuizTrophy.gameObject.SetActive(false);
            _toyBoxTrophy.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);

            _getBookTrophy.InitView(episodeTitle);
            _anim.Open();
        }

        public void ShowMiniGameTrophy(string miniGameTitle)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _getMiniGameTrophy.gameObject.SetActive(true);
            _getBookTrophy.gameObject.SetActive(false);
            _getQuizTrophy.gameObject.SetActive(false);
            _toyBoxTrophy.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);

            _getMiniGameTrophy.InitView(miniGameTitle);
            _anim.Open();
        }

        public void ShowQuizTrophy(string quizTitle)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _getQuizTrophy.gameObject.SetActive(true);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getBookTrophy.gameObject.SetActive(false);
            _toyBoxTrophy.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);

            _getQuizTrophy.InitView(quizTitle);
            _anim.Open();
        }

        /// <summary>
        /// The toy-box view is a plain GameObject with no text, so it is only activated.
        /// </summary>
        public void ShowToyBoxTrophy()
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _toyBoxTrophy.SetActive(true);
            _getQuizTrophy.gameObject.SetActive(false);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getBookTrophy.gameObject.SetActive(false);
            _getTriviaTrophy.gameObject.SetActive(false);

            _anim.Open();
        }

        /// <summary>
        /// Unlike the other Show methods, this one fills the trivia view before activating it.
        /// </summary>
        public void ShowTriviaTrophy(string triviaId)
        {
            if (_anim.IsOpen) return;
            HardButtonManager.Instance.PushAction(OnHardBackButtonPressed);
            _toyBoxTrophy.SetActive(false);
            _getQuizTrophy.gameObject.SetActive(false);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _getBookTrophy.gameObject.SetActive(false);
            _getTriviaTrophy.InitView(triviaId);
            _getTriviaTrophy.gameObject.SetActive(true);

            _anim.Open();
        }

        /// <summary>
        /// Pops the entry pushed by Show. The IsOpen guard stops a second close, from both the
        /// button and the back key for example, from popping an unrelated entry. Only the book and
        /// mini-game views are switched off here; the others stay active until the next Show call
        /// hides them. OnClosed is raised after Close has been started.
        /// </summary>
        public void CloseTrophyPanel()
        {
            if (!_anim.IsOpen) return;
            HardButtonManager.Instance.PopLastAction();
            AudioManager.Instance.PlaySFX("select", false);
            _getBookTrophy.gameObject.SetActive(false);
            _getMiniGameTrophy.gameObject.SetActive(false);
            _anim.Close();
            OnClosed?.Invoke();
        }

        /// <summary>
        /// Plays every particle system in the array in order; an empty array plays nothing.
        /// </summary>
        public void PlayBurst1()
        {
            foreach (var burstParticle in _burst1Particles)
            {
                burstParticle.Play();
            }
        }

        public void PlayBurst2()
        {
            foreach (var burstParticle in _burst2Particles)
            {
                burstParticle.Play();
            }
        }

        /// <summary>
        /// Plays the serialized confetti clip without checking whether the panel is open.
        /// </summary>
        public void PlaySFX()
        {
            AudioManager.Instance.PlaySFX(_confettiSFX, false);
        }

        public void Closed()
        {
        }

        private void OnAchievementPanelClosed()
        {
        }
    }
}
