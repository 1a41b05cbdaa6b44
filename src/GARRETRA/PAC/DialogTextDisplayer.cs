using DG.Tweening;
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class DialogTextDisplayer : MonoBehaviour
    {
        [SerializeField]
        private PopupAnimator _panel;
        [SerializeField]
        private Text _textHolder;
        [SerializeField]
        private Text _nameHolder;
        [SerializeField]
        private Image _iconHolder;
        [SerializeField]
        private Button _skipButton;
        [SerializeField]
        private Sprite _anonymousIcon;
        [SerializeField]
        private float _defaultTypingSpeed = 10f;
        private float _typingSpeed = 10f;

        private float _currentIndex;

        private string _text = string.Empty;

        private const string _openAnimKey = "Open";

        private bool _isAudioComplete;

        private bool _isPlayAudio;

        private bool _isDone;

        private AudioSource _source;

        private UnityAction CurrentSkipAction;

        public bool IsDone
        {
            get { return _isDone; }
        }

        public bool IsOpen
        {
            get { return _panel.IsOpen; }
        }

        bool _startCountUp;
        private Timer _timer;

        private void Awake()
        {
            // The Timer is added at runtime, so it is always present for the auto-advance check.
            _timer = gameObject.AddComponent<Timer>();
            _source = gameObject.AddComponent<AudioSource>();
            _panel.Close();
        }

        void Update()
        {
            // Types _typingSpeed letters a second; the line is done once typed and its voice ended.
            if (!_isDone)
            {
                _currentIndex = Mathf.Min(_currentIndex + _typingSpeed * Time.deltaTime, _text.Length);
                _textHolder.text = _text.Substring(0, (int)_currentIndex);
                _isAudioComplete = !_isPlayAudio || !_source.isPlaying;
                _isDone = _currentIndex >= _text.Length && _isAudioComplete;
                if (_isDone)
                    _timer.ResetTimer();
            }
            // With auto dialog on, counting started and the line done, the skip action fires once 3
            // seconds are reached; the action stops counting so it does not repeat.
            if (_startCountUp && _isDone && Singleton<GameData>.Instance.AutoDialog)
            {
                if (_timer.GetCurrentTimer() >= 3)
                {
                    if(CurrentSkipAction != null)
                        CurrentSkipAction.Invoke();
                }
            }
        }

        private void OnDestroy()
        {
            _panel = null;
            _textHolder = null;
            _nameHolder = null;
            _iconHolder = null;
            _skipButton = null;
            _anonymousIcon = null;
            _source = null;
        }

        /// <summary>
        /// Opens the panel with the speaker's name and icon (the anonymous one when there is none),
        /// plays the voice when one is given and starts typing the line.
        /// </summary>
        public void Show(string speakerName, Sprite icon, string text, AudioClip voice = null, float typingSpeed = 0f)
        {
            _panel.Open();
            _nameHolder.text = speakerName;
            _iconHolder.sprite = icon != null ? icon : _anonymousIcon;
            _text = text;
            _textHolder.text = string.Empty;
            _currentIndex = 0;
            _typingSpeed = typingSpeed > 0 ? typingSpeed : _defaultTypingSpeed;
            _isDone = false;
            _isPlayAudio = voice != null;
            if (_isPlayAudio)
            {
                _source.clip = voice;
                _source.Play();
            }
        }

        /// <summary>
        /// Shows the rest of the line at once.
        /// </summary>
        public void Skip()
        {
            _currentIndex = _text.Length;
            _textHolder.text = _text;
        }

        /// <summary>
        /// Closing also re-enables player interaction when that handler exists.
        /// </summary>
        public void Close()
        {
            _panel.Close();
            if (Singleton<PlayerInteractionHandler>.Instance != null)
            {
                Singleton<PlayerInteractionHandler>.Instance.enabled = true;
            }
        }

        public void SetSkipButtonAction(UnityAction skipAction)
        {
            // The wrapper also stops the auto-advance timer, so button and auto-advance share one
            // path. It stops before the action, so a next line set by the action keeps its count.
            CurrentSkipAction = () =>
            {
                _startCountUp = false;
                _timer.StopTimer();
                skipAction.Invoke();
            };
            // Listeners are cleared first so only the latest action runs on a press.
            _skipButton.onClick.RemoveAllListeners();
            _skipButton.onClick.AddListener(CurrentSkipAction);
            // The line is shown: auto dialog counts from here, again from when the line is done.
            _timer.ResetTimer();
            _timer.StartCountUp();
            _startCountUp = true;
        }
    }
}
