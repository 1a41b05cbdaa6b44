/*
 * Runs a timed letter-picking quiz: each round names one letter in the prompt and fills the option
 * buttons with letter sprites, one correct and the rest distinct decoys, in shuffled order.
 * OnStart loads the level configuration, picks the session's letters and wires the buttons, but
 * the countdown timer only starts in OnCountDownCompleted. A click goes through ChooseAnswer into
 * the PlayChoiceAnimation coroutine, which pauses the timer, scores or marks the pick, and then
 * either builds the next round with GenerateAnswerList or ends the quiz. EndGame is reached both
 * when the timer runs out and after the last correct answer, and it passes score and stars to
 * ShowResult.
 */
using GARRETRA.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GARRETRA;

namespace GARRETRA.MiniGame.TebakHuruf {
    [RequireComponent(typeof(TebakGambarScoringSystem))]
    [RequireComponent(typeof(Timer))]
    public class GameManager : BaseGameManager {

        /// <summary>
        /// One entry per answer slot; its length sets the size of _answerList and _statusShown, and
        /// _answerStatusList is indexed with the same slot numbers, so it needs at least as many
        /// entries.
        /// </summary>
        [SerializeField]
        private OptionButton[] _answerButtonList;

        [SerializeField]
        private Image[] _answerStatusList;

        [SerializeField]
        private Sprite _rightStatus;
        [SerializeField]
        private Sprite _wrongStatus;

        [SerializeField]
        private Text _questionText;

        [SerializeField]
        private Image _spriteHolder;

        [SerializeField]
        private Sprite _spriteIdle;
        [SerializeField]
        private Sprite _spriteWrong;
        [SerializeField]
        private Sprite _spriteRight;

        [SerializeField]
        private AudioDetail _rightSFX;
        [SerializeField]
        private AudioDetail _wrongSFX;
        [SerializeField]
        private AudioDetail _timeUpSFX;

        [SerializeField]
        private Image _backgroundHolder;

        [SerializeField]
        private UIStarTracker _starTracker;

        [SerializeField]
        private Image _UITimerHolder;

        [SerializeField]
        private Text _UITimer;

        [SerializeField]
        private Animator _answerBlackTint;
        [SerializeField]
        private Image _answerOnTint;

        [SerializeField]
        private ParticleSystem _tintFX;

        [SerializeField]
        private LevelConfiguration _defaultConfiguration;

        /// <summary>
        /// The idle prompt is followed by the quoted letter name and an exclamation mark, so a
        /// letter named A gives: Coba cari huruf "A"!
        /// </summary>
        [SerializeField]
        private string _textIdle = "Coba cari huruf";
        [SerializeField]
        private string _textWrong = "Bukan itu, yang itu huruf";
        [SerializeField]
        private string _textRight = "Betul! Pintar sekali!";

        private TebakGambarScoringSystem _scoringSystem;
        private Timer _timer;

        /// <summary>
        /// _questions is every letter in the level and _shuffledQuestions is that list in random
        /// order, which sets the letter asked in each round; _questionsTemp holds its first
        /// QuestionCount entries, so decoys are drawn only from letters that are also asked this
        /// session.
        /// </summary>
        private Huruf[] _questions;
        private Huruf[] _questionsTemp;
        private Huruf[] _shuffledQuestions;
        /// <summary>
        /// Letters on the buttons for the current round, aligned by index with _answerButtonList; a
        /// null entry is an empty, disabled button.
        /// </summary>
        private Huruf[] _answerList;

        /// <summary>
        /// Marks which slots show a right or wrong status icon, so only those are sent the hide
        /// animation when the round changes.
        /// </summary>
        private bool[] _statusShown;

        private float _duration;

        private int _currentQuestion;
        /// <summary>
        /// Slot holding the correct letter after the answers are shuffled; it is compared with the
        /// clicked slot.
        /// </summary>
        private int _currentAnswerIndex;
        private int _answerListCount;
        /// <summary>
        /// Wrong picks made on the current letter; the count goes to the scoring system on the
        /// correct pick and is then reset to zero.
        /// </summary>
        private int _wrongChoiceCounter;

        /// <summary>
        /// Seconds until the next warning tick in the final stretch of the countdown; see Update.
        /// </summary>
        private float _secondsCounter = 1.0f;

        private bool _isFirstQuestion = true;

        protected override void Awake() {
            base.Awake();

            _scoringSystem = GetComponent<TebakGambarScoringSystem>();
            _timer = GetComponent<Timer>();

            // Every letter image starts hidden and is revealed when the opening countdown ends.
            foreach (OptionButton answerButton in _answerButtonList) {
                answerButton.Image.GetComponent<Animator>().Play("Status_Hidden");
            }
        }

        protected override void OnStart() {
            // The as-cast gives null when the shared configuration is missing or of another type,
            // and the scene's default configuration is used instead.
            LevelConfiguration levelConfiguration = GameData.Instance.LevelConfiguration as LevelConfiguration;

            if (levelConfiguration == null) {
                levelConfiguration = _defaultConfiguration;
            }

            _backgroundHolder.sprite = levelConfiguration.Background;

            _questions = levelConfiguration.Questions;
            _duration = levelConfiguration.Duration;

            _currentQuestion = 0;
            _answerListCount = _answerButtonList.Length;
            _answerList = new Huruf[_answerListCount];
            _statusShown = new bool[_answerListCount];

            // QuestionCount must not exceed the number of letters in the level, or Array.Copy
            // throws; the copied prefix is exactly the set of letters that will be asked, in
            // order.
            _shuffledQuestions = ItemGenerator.Shuffle(_questions);
            _questionsTemp = new Huruf[levelConfiguration.QuestionCount];
            System.Array.Copy(_shuffledQuestions, _questionsTemp, levelConfiguration.QuestionCount);

            string hurufText = _shuffledQuestions[_currentQuestion].HurufName;


            _questionText.text = _textIdle + " \"" + hurufText + "\"!";
            _spriteHolder.sprite = _spriteIdle;

            _UITimer.text = ((int)_duration) + "";

            _scoringSystem.SetMaxScore(levelConfiguration.QuestionCount,_answerListCount);

            // Running out of time calls EndGame even if questions remain.
            _timer.SetDuration(_duration);
            _timer.OnCountDownComplete = EndGame;

            for (int i = 0; i < _answerButtonList.Length; i++) {
                SetAnswerButtonAction(_answerButtonList[i].Button, i);
                _statusShown[i] = false;
            }

            // Builds the first round's buttons; this needs _answerList, _questionsTemp and
            // _currentQuestion to be set above.
            GenerateAnswerList();
            _starTracker.InitView(_scoringSystem);
        }

        protected override void Update() {
            base.Update();
            if (_timer.IsActive) {
                _UITimer.text = ((int)_timer.GetCurrentTimer()) + "";

                // Once 11 seconds or fewer remain, a tick plays whenever _secondsCounter drops
                // below zero. Starting from 1, the first tick comes about a second after crossing
                // 11. While more than 4 seconds remain, the next tick is one second later; after
                // that, ticks come every half second.
                if (_timer.GetCurrentTimer() <= 11) {
                    _secondsCounter -= Time.deltaTime;

                    if (_secondsCounter < 0) {
                        AudioManager.Instance.PlaySFX(_timeUpSFX);
                        if (_timer.GetCurrentTimer() > 4) {
                            _secondsCounter = 1;
                        }
                        else {
                            _secondsCounter = 0.5f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only now does the quiz timer run and do the letter images appear.
        /// </summary>
        protected override void OnCountDownCompleted() {
            _timer.StartTimer();
            foreach (OptionButton answerButton in _answerButtonList) {
                answerButton.Image.GetComponent<Animator>().Play("Status_Show");
            }
        }

        /// <summary>
        /// Drops every serialized and runtime reference this component holds.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();

            _answerButtonList = null;
            _answerStatusList = null;

            _rightStatus = null;
            _wrongStatus = null;

            _questionText = null;

            _spriteHolder = null;

            _spriteIdle = null;
            _spriteWrong = null;
            _spriteRight = null;

            _rightSFX = null;
            _wrongSFX = null;
            _timeUpSFX = null;

            _backgroundHolder = null;

            _starTracker = null;

            _UITimerHolder = null;

            _UITimer = null;

            _answerBlackTint = null;
            _answerOnTint = null;

            _tintFX = null;

            _defaultConfiguration = null;

            _scoringSystem = null;
            _timer = null;

            _questions = null;
            _questionsTemp = null;

            _shuffledQuestions = null;

            _answerList = null;

            _statusShown = null;
        }

        /// <summary>
        /// Slot 0 gets the correct letter, and later slots take letters from a fresh shuffle of the
        /// session's letters, skipping any whose name is already placed. The slots are then
        /// shuffled and the correct slot is found again by name.
        /// </summary>
        private void GenerateAnswerList() {
            Huruf[] tempShuffled = ItemGenerator.Shuffle(_questionsTemp);
            Huruf correctAnswer = _shuffledQuestions[_currentQuestion];

            // Clears the previous round, so slots this round cannot fill stay null instead of
            // keeping old letters.
            for (int i = 0; i < _answerList.Length; i++) {
                _answerList[i] = null;
            }

            _answerList[0] = correctAnswer;
            _currentAnswerIndex = 0;

            // Decoys are compared by HurufName, so two assets with the same name never appear
            // together. If fewer distinct letters exist than buttons, the trailing slots stay null
            // and their buttons are left empty and non-interactable.
            for (int index = 0, currentSlot = 1; index < tempShuffled.Length && currentSlot < _answerList.Length; index++) {
                bool isDuplicate = false;
                Huruf itemCandidate = tempShuffled[index];

                for (int i = 0; i < currentSlot; i++) {
                    if (_answerList[i].HurufName == itemCandidate.HurufName) {
                        isDuplicate = true;
                        break;
                    }
                }

                if (!isDuplicate) {
                    _answerList[currentSlot] = itemCandidate;
                    currentSlot++;
                }
            }

            // After this shuffle the correct letter and any null slots can sit anywhere, which is
            // why the search below skips nulls.
            _answerList = ItemGenerator.Shuffle(_answerList);

            // Get index of correct answer
            for (int i = 0; i < _answerList.Length; i++) {
                if (_answerList[i] != null && _answerList[i].HurufName == correctAnswer.HurufName) {
                    _currentAnswerIndex = i;
                    break;
                }
            }

            // Every button is refreshed, empty ones included, so a button disabled after a wrong
            // pick becomes clickable again in the next round.
            for (int i = 0; i < _answerList.Length; i++) {
                _answerButtonList[i].Image.sprite = _answerList[i] != null ? _answerList[i].HurufSprite : null;

                _answerButtonList[i].Button.interactable = _answerList[i] != null;
                _answerButtonList[i].Button.GetComponent<Animator>().SetBool("Reset", false);
            }

            if (_isFirstQuestion) {
                _isFirstQuestion = false;
            }
        }

        /// <summary>
        /// Stops the warning tick sound and reads score and stars once, before the result delay
        /// starts.
        /// </summary>
        private void EndGame() {
            _timer.StopTimer();

            AudioManager.Instance.StopSFX(_timeUpSFX);
            StartCoroutine(ShowResult(_scoringSystem.GetResultScore(), _scoringSystem.GetStar()));
        }

        /// <summary>
        /// chosenIndex is a parameter, so each listener keeps its own slot number; removing old
        /// listeners first keeps listeners from stacking if this runs again.
        /// </summary>
        private void SetAnswerButtonAction(Button button, int chosenIndex) {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                ChooseAnswer(chosenIndex);
            });
        }

        /// <summary>
        /// Toggles the Button components' enabled flag, which is separate from interactable, so the
        /// per-button interactable state for empty slots and wrong picks is kept.
        /// </summary>
        private void SetAnswerButtonActive(bool active) {
            foreach (OptionButton answerButton in _answerButtonList) {
                answerButton.Button.enabled = active;
            }
        }

        /// <summary>
        /// All buttons are switched off before the coroutine starts, so a second click cannot start
        /// a second animation for the same round.
        /// </summary>
        private void ChooseAnswer(int chosenIndex) {
            SetAnswerButtonActive(false);

            StartCoroutine(PlayChoiceAnimation(chosenIndex));
        }

        /// <summary>
        /// The timer stays stopped for the whole feedback sequence. It resumes at the end of the
        /// wrong branch and the next-round branch, but not after the last question.
        /// </summary>
        private IEnumerator PlayChoiceAnimation(int chosenIndex) {
            _timer.StopTimer();
            _UITimerHolder.GetComponent<Animator>().Play("Timer_Paused");

            if (_currentAnswerIndex == chosenIndex) {
                //Benar

                _scoringSystem.CorrectMove(_wrongChoiceCounter);
                _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);

                _wrongChoiceCounter = 0;

                AudioManager.Instance.PlaySFX(_rightSFX);

                _answerButtonList[chosenIndex].Button.GetComponent<Animator>().Play("Button_Right");

                foreach (OptionButton answerButton in _answerButtonList) {
                    // Turning interactable off on all buttons closes the round; GenerateAnswerList
                    // turns it back on for filled slots.
                    answerButton.Button.interactable = false;
                }

                _questionText.text = _textRight;

                _answerStatusList[chosenIndex].sprite = _rightStatus;
                _answerStatusList[chosenIndex].GetComponent<Animator>().Play("Status_Show");

                _statusShown[chosenIndex] = true;

                _spriteHolder.transform.DOPunchPosition(Vector3.up * 10, 0.25f);
                _spriteHolder.sprite = _spriteRight;

                // The tint image takes the chosen letter's sprite. Half a second later it is shown
                // with particles while the letter's own sound plays.
                _answerOnTint.sprite = _answerList[chosenIndex].HurufSprite;

                yield return new WaitForSeconds(0.5f);
                _answerBlackTint.SetTrigger("Show");
                _tintFX.Play();

                AudioManager.Instance.PlaySFX(_answerList[chosenIndex].HurufSound);

                yield return new WaitForSeconds(1.5f);
                _tintFX.Stop();

                // The question is counted before the check, so equality with QuestionCount means
                // the last letter was just answered.
                _currentQuestion++;

                if (_currentQuestion == _questionsTemp.Length) {
                    // Selesai Quiz
                    for (int i = 0; i < _statusShown.Length; i++) {
                        _answerButtonList[i].Image.GetComponent<Animator>().Play("Status_Hide");

                        if (_statusShown[i]) {
                            _answerStatusList[i].GetComponent<Animator>().Play("Status_Hide");
                            _statusShown[i] = false;
                        }

                        _answerButtonList[i].Button.GetComponent<Animator>().SetBool("Reset", true);
                    }

                    SetAnswerButtonActive(false);

                    // Called by method name after one second, so renaming EndGame breaks this call
                    // without a compile error.
                    Invoke("EndGame", 1.0f);
                }
                else {
                    // Lanjut ke pertanyaan selanjutnya

                    SetAnswerButtonActive(false);

                    // With the timer stopped, the old statuses get 0.5 s to hide, then the letters
                    // and prompt are rebuilt and there is another 0.5 s wait. The letters are then
                    // shown with Reset held true for about a third of a second before input
                    // returns. With the 2 s of feedback above, this is about 3.3 s of paused time.
                    for (int i = 0; i < _statusShown.Length; i++) {
                        _answerButtonList[i].Image.GetComponent<Animator>().Play("Status_Hide");

                        if (_statusShown[i]) {
                            _answerStatusList[i].GetComponent<Animator>().Play("Status_Hide");
                            _statusShown[i] = false;
                        }
                    }

                    yield return new WaitForSeconds(0.5f);

                    GenerateAnswerList();

                    string hurufText = _shuffledQuestions[_currentQuestion].HurufName;

                    _questionText.text = _textIdle + " \"" + hurufText + "\"!";

                    yield return new WaitForSeconds(0.5f);

                    for (int i = 0; i < _statusShown.Length; i++) {
                        _answerButtonList[i].Image.GetComponent<Animator>().Play("Status_Show");

                        _answerButtonList[i].Button.GetComponent<Animator>().SetBool("Reset", true);
                    }

                    yield return new WaitForSeconds(0.3333f);

                    for (int i = 0; i < _statusShown.Length; i++) {
                        _answerButtonList[i].Button.GetComponent<Animator>().SetBool("Reset", false);
                    }

                    SetAnswerButtonActive(true);

                    _spriteHolder.sprite = _spriteIdle;
                    _spriteHolder.transform.DOPunchPosition(Vector3.up * 10, 0.25f);
                    _timer.ResumeTimer();
                    _UITimerHolder.GetComponent<Animator>().Play("Timer_Resumed");
                }
            }
            else {
                // Salah

                _answerButtonList[chosenIndex].Button.interactable = false;
                // The wrong button stays non-interactable for the rest of this letter, so the same
                // wrong pick cannot be counted twice.
                _answerButtonList[chosenIndex].Button.GetComponent<Animator>().Play("Button_Wrong");

                _answerStatusList[chosenIndex].sprite = _wrongStatus;
                _answerStatusList[chosenIndex].GetComponent<Animator>().Play("Status_Show");

                _statusShown[chosenIndex] = true;

                SetAnswerButtonActive(false);

                _wrongChoiceCounter++;

                AudioManager.Instance.PlaySFX(_wrongSFX);

                _spriteHolder.sprite = _spriteWrong;
                _spriteHolder.transform.DOPunchPosition(Vector3.up * 10, 0.25f);

                // Names the letter actually picked; after 1.5 s the prompt goes back to the letter
                // being asked.
                _questionText.text = _textWrong + " \"" + _answerList[chosenIndex].HurufName + "\"";

                yield return new WaitForSeconds(1.5f);

                string hurufText = _shuffledQuestions[_currentQuestion].HurufName;
                _questionText.text = _textIdle + " \"" + hurufText + "\"!";

                _spriteHolder.sprite = _spriteIdle;
                _spriteHolder.transform.DOPunchPosition(Vector3.up * 10, 0.25f);
                SetAnswerButtonActive(true);

                _timer.ResumeTimer();
                _UITimerHolder.GetComponent<Animator>().Play("Timer_Resumed");
            }
        }

        /// <summary>
        /// Score and star arrive as values read in EndGame; the result panel opens after a
        /// one-second finale.
        /// </summary>
        private IEnumerator ShowResult(int score, int star) {
            _questionText.text = "Kuis selesai!";

            _spriteHolder.sprite = _spriteRight;
            _spriteHolder.transform.DOPunchPosition(Vector3.up * 10, 0.25f);

            yield return new WaitForSeconds(1);
            ShowResultPanel(score, star);
        }

        /// <summary>
        /// Pairs a slot's Button, whose Animator plays the right, wrong and Reset states, with the
        /// Image that shows the letter sprite and plays the show and hide states.
        /// </summary>
        [System.Serializable]
        private struct OptionButton {
            public Button Button;
            public Image Image;
        }
    }
}
