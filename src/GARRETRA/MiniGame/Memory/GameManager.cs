/*
 * Runs a timed memory-match game. Init reads a LevelConfiguration and derives the scoring. After
 * the base countdown, LayoutCards spawns a shuffled board of face-up card pairs, and PreviewCard
 * shows them for a while before turning them down. Card clicks go to OpenCard, which holds up to
 * two open cards and hands them to the CheckCard coroutine, which scores a match or charges a miss
 * with lost time and a used flip. _enabled gates clicks throughout, and the timer is stopped
 * during previews and checks so those pauses cost no play time. Clearing every pair moves to the
 * next stage; running out of stages, flips or time opens the result panel.
 */
using System.Collections;
using System.Collections.Generic;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;
using UnityPatterns;

namespace GARRETRA.MiniGame.Memory
{
    public class GameManager : BaseGameManager
    {
        /// <summary>Where the cards will be located</summary>
        [Header("Memory")]
        [SerializeField]
        private RectTransform _cardHolder;
        /// <summary>Pair of card per stage</summary>
        [SerializeField]
        private int[] _pairNumberPerStageList;
        [SerializeField]
        private int _level = 0;
        /// <summary>This is base card size</summary>
        [SerializeField]
        private Vector2 _cardSize;
        /// <summary>This is holding card prefab reference</summary>
        [SerializeField]
        private GameObject _cardPrefab;
        [SerializeField]
        private GameObject _particleMatch;
        [SerializeField]
        private GameObject _comboGameObject;
        [SerializeField]
        private GameObject _nextTextGameObject;
        [SerializeField]
        private LevelConfiguration _defaultConfiguration;
        [SerializeField]
        private UIStarTracker _starTracker;
        [SerializeField]
        private Text _flipText;
        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private Text _UITimer;
        [SerializeField]
        private DefaultScoreView _score;

        [Header("Layout")]
        /// <summary>Margin for card layout</summary>
        [SerializeField]
        private float _topMargin;
        /// <summary>Margin for card layout</summary>
        [SerializeField]
        private float _bottomMargin;
        /// <summary>Margin for card layout</summary>
        [SerializeField]
        private float _leftMargin;
        /// <summary>Margin for card layout</summary>
        [SerializeField]
        private float _rightMargin;

        [Header("SFX")]
        [SerializeField]
        private AudioDetail _openCardSFX;
        [SerializeField]
        private AudioDetail _closeCardSFX;
        [SerializeField]
        private AudioDetail _timeUpSFX;
        [SerializeField]
        private AudioDetail _correctSFX;

        private NormalScoringSystem _scoringSystem;
        private Timer _timer;
        private int _currentStage;
        /// <summary>
        /// Unmatched pairs left on the current board; CheckCard advances the stage when this
        /// reaches zero.
        /// </summary>
        private int _remainingPair = 0;
        /// <summary>
        /// Length of the current run of matches; each match adds this many times _scorePerCombo on
        /// top of _scorePerPair. Any miss resets it to zero, but clearing a stage does not, so a
        /// streak carries into the next board.
        /// </summary>
        private int _currentCombo = 0;

        /// <summary>To create random object</summary>
        private int[] _randomPairIndexes;

        /// <summary>
        /// Misses allowed before the game ends; only wrong pairs decrease it, matches never do.
        /// </summary>
        [SerializeField]
        private int _flipLimit = 20;

        /// <summary>
        /// These three scoring values are overwritten in Init from the stage layout, so the
        /// serialized numbers only hold until Init runs.
        /// </summary>
        [SerializeField]
        private int _scorePerPair = 50;
        [SerializeField]
        private int _scoreStageBonus = 100;
        [SerializeField]
        private int _scorePerCombo = 10;
        [SerializeField]
        private float _cardMargin = 8f;
        [SerializeField]
        private float _flipTime = 0.4f;
        /// <summary>
        /// Seconds taken off the remaining time for each wrong pair.
        /// </summary>
        [SerializeField]
        private float _wrongFlipPenalty = 2f;

        /// <summary>
        /// Time left until the next warning tick plays in Update.
        /// </summary>
        private float _secondsCounter = 1f;

        /// <summary>
        /// Gates OpenCard: false while the board is being previewed and while a pair is being
        /// checked.
        /// </summary>
        private bool _enabled = false;
        private PairCardData[] _pairCardsData;
        private Sprite _cardBackSprite;
        private Sprite _flipSprite;

        private List<UICard> _cards = new List<UICard>();

        /// <summary>
        /// The two cards of the pair being turned; CheckCard clears both after each check unless
        /// the game ends.
        /// </summary>
        private UICard _firstCard;
        private UICard _secondCard;

        /// <summary>
        /// Hooks ShowResult to the end of the countdown so an expired clock ends the game; Timer
        /// and NormalScoringSystem must sit on this same GameObject.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _scoringSystem = GetComponent<NormalScoringSystem>();
            _timer = GetComponent<Timer>();
            _timer.IsCountDown = true;
            _timer.OnCountDownComplete = ShowResult;
        }

        protected override void OnStart()
        {
            // Seeds Unity's random generator from the clock (the tick count truncated to int) so
            // the shuffles differ between sessions.
            Random.seed = (int)System.DateTime.Now.Ticks;
            Init();
        }

        /// <summary>
        /// Resets stage state, loads the level data and scoring, and fills the UI texts before play
        /// starts.
        /// </summary>
        private void Init()
        {
            _currentStage = 0;
            _enabled = false;
            _particleMatch.SetActive(false);
            _comboGameObject.SetActive(false);
            _nextTextGameObject.SetActive(false);

            int totalPair = 0;

            // The level chosen through GameData is used when it is a memory LevelConfiguration;
            // otherwise the `as` cast yields null and the inspector default is used.
            var config = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (config == null)
                config = _defaultConfiguration;
            _pairCardsData = config.PairCardsData;
            _cardBackSprite = config.CardBackSprite;
            _flipSprite = config.FlipSprite;
            _randomPairIndexes = CreateIndexArray(_pairCardsData.Length);
            // An empty stage list in the config keeps the serialized _pairNumberPerStageList;
            // otherwise a copy of the config's list replaces it.
            if (config.PairNumberPerStageList.Length > 0)
            {
                _pairNumberPerStageList = new int[config.PairNumberPerStageList.Length];
                System.Array.Copy(config.PairNumberPerStageList, _pairNumberPerStageList, config.PairNumberPerStageList.Length);
            }
            _timer.SetDuration(config.Duration);
            _UITimer.text = "" + (int)config.Duration;

            for (var i = 0; i < _pairNumberPerStageList.Length; ++i)
            {
                totalPair += _pairNumberPerStageList[i];
            }
            // Scores are scaled so a flawless run totals about 10000. With T pairs over S stages,
            // a perfect game earns 5c per pair, combo bonuses c*(0+1+…+T-1) = c*T(T-1)/2 and 10c
            // per stage, so c = 10000 / (5T + 10S + T(T-1)/2) in integer division. For stages
            // {2,3}: T=5, S=2, divisor 55, c=181, 905 per pair, 1810 per stage.
            var maxScore = 10000;
            var scorePerComboValue = maxScore / (5 * totalPair + 10 * _pairNumberPerStageList.Length + (totalPair - 1) * totalPair / 2);
            _scorePerCombo = scorePerComboValue;
            _scorePerPair = 5 * scorePerComboValue;
            _scoreStageBonus = 10 * scorePerComboValue;
            // MaxScore is c times the same divisor, so rounding leaves it at or just under 10000
            // (9955 in the example above), and a flawless run reaches it exactly.
            _scoringSystem.MaxScore = _scorePerCombo * (5 * totalPair + 10 * _pairNumberPerStageList.Length + (totalPair - 1) * totalPair / 2);
            _starTracker.InitView(_scoringSystem);

            UpdateFlipChanceText();
            UpdateStageText();
            _score.Score = _scoringSystem.Score;
            _score.UpdateView();
        }

        /// <summary>
        /// Starts the clock and builds the first board; PreviewCard stops the clock again until the
        /// preview ends.
        /// </summary>
        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
            LayoutCards();
        }

        /// <summary>
        /// Shows whole seconds left. In the final 11 seconds it plays the time-up tick once a
        /// second, and twice a second once 4 or fewer seconds remain.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (_timer.IsActive)
            {
                _UITimer.text = "" + (int)_timer.GetCurrentTimer();
                if (_timer.GetCurrentTimer() <= 11)
                {
                    _secondsCounter -= Time.deltaTime;
                    if (_secondsCounter < 0f)
                    {
                        AudioManager.Instance.PlaySFX(_timeUpSFX);
                        if (_timer.GetCurrentTimer() > 4)
                            _secondsCounter = 1f;
                        else
                            _secondsCounter = 0.5f;
                    }
                }
            }
        }

        /// <summary>
        /// Drops every held reference when the manager is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _cardHolder = null;
            _pairNumberPerStageList = null;
            _cardPrefab = null;
            _particleMatch = null;
            _comboGameObject = null;
            _nextTextGameObject = null;
            _defaultConfiguration = null;
            _starTracker = null;
            _flipText = null;
            _levelText = null;
            _UITimer = null;
            _score = null;
            _openCardSFX = null;
            _closeCardSFX = null;
            _timeUpSFX = null;
            _correctSFX = null;
            _scoringSystem = null;
            _timer = null;
            _randomPairIndexes = null;
            _cards = null;
            _pairCardsData = null;
            _cardBackSprite = null;
            _flipSprite = null;
            _firstCard = null;
            _secondCard = null;
        }

        #region Game logic
        /// <summary>
        /// Returns [0, 1, …, length-1], which is shuffled to give a random order; a length of zero
        /// gives an empty array.
        /// </summary>
        int[] CreateIndexArray(int length)
        {
            var arr = new int[length];
            for (var i = 0; i < arr.Length; i++)
            {
                arr[i] = i;
            }
            return arr;
        }

        /// <summary>
        /// Builds the current stage's board: computes a grid plus side cells, scales it to fit the
        /// holder, deals shuffled pairs into shuffled slots, then starts the preview.
        /// </summary>
        void LayoutCards()
        {
            var currentStage = Mathf.Clamp(_currentStage, 0, _pairNumberPerStageList.Length - 1);
            int currentPair = _pairNumberPerStageList[currentStage];
            _cards.Clear();

            //Generate positions
            List<Vector2> cardsPos = new List<Vector2>();

            // "maxColumn" counts cells down and "maxRow" counts cells across. Up to 4 pairs use 2
            // lines, more use 3. Above 3 pairs an odd count across drops by one, and the leftover
            // cards (totalNoise) go into extra cells to the left and right. For 5 pairs: 10 cards,
            // 3 down, 10/3 = 3 across, cut to 2, so 6 grid cells and 4 left over, giving 2 side
            // lines with one card on each side. 6 pairs give a full 4×3 grid with no extras.
            int maxColumn = currentPair > 4 ? 3 : 2;
            int maxRow = (currentPair * 2) / maxColumn;

            if (maxRow % 2 == 1 && currentPair > 3)
            {
                maxRow--;
            }
            var totalNoise = currentPair * 2 - maxColumn * maxRow;
            var columnNoise = totalNoise / 2;
            // Width in cells counting both side columns, used to place those columns one cell
            // beyond the grid's outer edges.
            var rowMax = maxRow + 2;

            _remainingPair = currentPair;

            //Shuffle positions
            var positionArray = CreateIndexArray(currentPair * 2);
            positionArray = ItemGenerator.Shuffle(positionArray);

            //Create pair array
            _randomPairIndexes = ItemGenerator.Shuffle(_randomPairIndexes);

            var maxScreenSize = _cardHolder.rect.size;
            var maxHeight = maxScreenSize.y - _topMargin - _bottomMargin;
            var maxWidth = maxScreenSize.x - _leftMargin - _rightMargin;

            // Scale factor that fits the grid in the margins. The side columns add two cells
            // across whenever there are leftover cards.
            var position_calc_x = maxWidth / ((_cardSize.x + _cardMargin) * (maxRow + (totalNoise != 0 ? 2 : 0))); //Horizontal
            var position_calc_y = maxHeight / ((_cardSize.y + _cardMargin) * maxColumn); //Vertical
            var position_calc = Mathf.Min(position_calc_x, position_calc_y);

            for (var i = 0; i < maxRow * maxColumn; i++)
            {
                // Cells are centred on the holder: the index minus half the span, times the scaled
                // cell size. For example, 4 across gives offsets of -1.5, -0.5, 0.5 and 1.5 cells.
                // The margin difference then shifts the whole grid.
                var x = (i % (maxRow) - (maxRow - 1) * 0.5f) * (_cardSize.x + _cardMargin) * position_calc;
                var y = (i / maxRow - (maxColumn - 1) * 0.5f) * (_cardSize.y + _cardMargin) * position_calc;

                x += (_leftMargin - _rightMargin);
                y += (_bottomMargin - _topMargin);

                cardsPos.Add(new Vector2(x, y));
            }

            //Side columns noise
            for (var i = 0; i < columnNoise; i++)
            {
                var x = -(rowMax - 1) * 0.5f * (_cardSize.x + _cardMargin) * position_calc;
                var x_2 = (rowMax - 1) * 0.5f * (_cardSize.x + _cardMargin) * position_calc;
                // Side cells stack vertically around the board's middle, with a left and a right
                // card on each line.
                var y = (i - (columnNoise - 1) * 0.5f) * (_cardSize.y + _cardMargin) * position_calc;

                x += (_leftMargin - _rightMargin);
                x_2 += (_leftMargin - _rightMargin);
                y += (_bottomMargin - _topMargin);

                cardsPos.Add(new Vector2(x, y));
                cardsPos.Add(new Vector2(x_2, y));
            }

            //Instantiate Prefab
            for (var i = 0; i < currentPair * 2; i++)
            {
                // Cards 2k and 2k+1 form pair k: they share ID k and one PairCardData, and show
                // its Card1 and Card2 respectively.
                var pos = cardsPos[positionArray[i]];
                var pair = _pairCardsData[_randomPairIndexes[i / 2]];

                var cardGO = _cardPrefab.Spawn(_cardHolder);
                var cardRect = cardGO.transform as RectTransform;
                // Passing false keeps the local values, so the size and position set next are in
                // holder space.
                cardRect.SetParent(_cardHolder, false);
                cardRect.sizeDelta = _cardSize * position_calc;
                cardRect.localPosition = pos;
                cardRect.localScale = Vector3.one;

                var card = cardGO.GetComponent<UICard>();
                card.ID = i / 2;
                if (i % 2 == 0)
                {
                    card.FrontImage = (pair.Card1);
                }
                else
                {
                    card.FrontImage = (pair.Card2);
                }
                card.BackImage = _cardBackSprite;
                card.FlipTime = _flipTime;
                card.SetFlipImage(_flipSprite);
                // Calling Start here puts the card face up with its front sprite and applies
                // FlipTime to its animator, ready for the preview.
                card.Start();
                // Button index i equals the card's position in _cards because cards are added in
                // the same order.
                SetButtonActions(card.Button, i);

                _cards.Add(card);
            }

            StartCoroutine(PreviewCard());
        }

        void FlipAllCard(bool open)
        {
            foreach (var card in _cards)
            {
                card.Flip(open);
            }
        }

        /// <summary>
        /// Clearing the listeners first stops a reused button from also firing an older index.
        /// </summary>
        void SetButtonActions(UnityEngine.UI.Button button, int index)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(
                () =>
                {
                    OpenCard(index);
                }
            );
        }

        /// <summary>
        /// Ignores clicks while input is disabled or on a card that is already open. The first card
        /// is remembered; the second disables input and starts CheckCard, so no third card can open
        /// during a check.
        /// </summary>
        void OpenCard(int index)
        {
            if (!_enabled)
                return;

            var card = _cards[index];
            if (index < 0 || _cards[index].IsOpen)
                return;

            card.Flip(true);

            if (_firstCard == null)
            {
                _firstCard = card;
                AudioManager.Instance.PlaySFX(_openCardSFX);
            }
            else
            {
                _secondCard = card;
                _enabled = false;
                AudioManager.Instance.PlaySFX(_openCardSFX);
                StartCoroutine(CheckCard());
            }
        }

        /// <summary>
        /// Resolves the two open cards with the clock stopped: scores or penalises, then ends the
        /// game, moves to the next stage, or re-enables input.
        /// </summary>
        IEnumerator CheckCard()
        {
            // Lets the second flip animation finish and gives the player half a second to see both
            // faces.
            yield return new WaitForSeconds(_flipTime + .5f);
            _timer.StopTimer();
            if (_firstCard.ID == _secondCard.ID)
            {
                AudioManager.Instance.PlaySFX(_correctSFX);
                _firstCard.Remove();
                _secondCard.Remove();
                // With c=181, the first match of a streak scores 905, the next 1086 and the next
                // 1267.
                var scoreAdd = _scorePerPair + _currentCombo * _scorePerCombo;
                _scoringSystem.AddScore(scoreAdd);
                _score.Score = _scoringSystem.Score;
                _score.UpdateView();
                _starTracker.UpdateSlider(_scoringSystem.Score / (float)_scoringSystem.MaxScore);

                _remainingPair--;
                _currentCombo++;
                _particleMatch.SetActive(true);
                if (_currentCombo > 1)
                {
                    _comboGameObject.SetActive(true);
                }
                yield return new WaitForSeconds(1f);
                _particleMatch.SetActive(false);
                _comboGameObject.SetActive(false);
            }
            else
            {
                _firstCard.Flip(false);
                _secondCard.Flip(false);
                AudioManager.Instance.PlaySFX(_closeCardSFX);
                _currentCombo = 0;
                // The remaining time drops by _wrongFlipPenalty, floored at zero, and becomes the
                // timer's new duration; for example, 30.5 s left with a penalty of 2 becomes 28.5.
                var currentTimer = _timer.GetCurrentTimer();
                currentTimer -= _wrongFlipPenalty;
                if (currentTimer < 0f)
                    currentTimer = 0f;
                _timer.SetDuration(currentTimer);
                _timer.ResetTimer();
                // A miss uses up one flip, never going below zero.
                _flipLimit = Mathf.Clamp(_flipLimit - 1, 0, int.MaxValue);
                UpdateFlipChanceText();
            }

            // Running out of flips ends the game even if pairs remain.
            if (_flipLimit <= 0)
            {
                yield return StartCoroutine(DoShowResult(_scoringSystem.GetResultScore(),_scoringSystem.GetStar()));
            }
            else
            {
                _firstCard = null;
                _secondCard = null;

                // Stage cleared: the bonus is added, then either NextStage builds the next board
                // (its PreviewCard later re-enables input and resumes the clock) or the result
                // opens when no stages remain. Input stays disabled in both cases.
                if (_remainingPair <= 0)
                {
                    _currentStage++;
                    _scoringSystem.AddScore(_scoreStageBonus);
                    _score.Score = _scoringSystem.Score;
                    _score.UpdateView();
                    _starTracker.UpdateSlider(_scoringSystem.Score / (float)_scoringSystem.MaxScore);
                    UpdateStageText();

                    if (_currentStage < _pairNumberPerStageList.Length)
                    {
                        _nextTextGameObject.SetActive(true);
                        yield return StartCoroutine(NextStage());
                        _nextTextGameObject.SetActive(false);
                    }
                    else
                    {
                        yield return StartCoroutine(DoShowResult(_scoringSystem.GetResultScore(),_scoringSystem.GetStar()));
                    }
                }
                else
                {
                    // Gives the unmatched cards one flip time to turn back before clicks and the
                    // clock resume.
                    yield return new WaitForSeconds(_flipTime);
                    _enabled = true;
                    _timer.ResumeTimer();
                }
            }
        }

        /// <summary>
        /// Called by the timer when the countdown runs out.
        /// </summary>
        void ShowResult()
        {
            StartCoroutine(DoShowResult(_scoringSystem.GetResultScore(),_scoringSystem.GetStar())); ;
        }

        /// <summary>
        /// Silences the warning tick, stops the clock and waits a second, then opens the result
        /// panel unless the base class's _result is already set.
        /// </summary>
        IEnumerator DoShowResult(int score, int star)
        {
            AudioManager.Instance.StopSFX(_timeUpSFX);
            _timer.StopTimer();
            yield return new WaitForSeconds(1f); //Time to delay before result panel show
            if (!_result)
                ShowResultPanel(score, star);
        }

        /// <summary>
        /// Shows the stage number counted from 1.
        /// </summary>
        void UpdateStageText()
        {
            _levelText.text = (_currentStage + 1).ToString();
        }

        void UpdateFlipChanceText()
        {
            _flipText.text = _flipLimit.ToString();
        }

        /// <summary>
        /// Waits max(2, 2^((p-1)/2) + max(0, p-3)) seconds for p pairs: 5 pairs give 4 + 2 = 6 s,
        /// while 1 pair gives 1 s, raised to the 2 s minimum. It then turns every card down and,
        /// half a second later, enables clicks and resumes the clock.
        /// </summary>
        IEnumerator PreviewCard()
        {
            _timer.StopTimer();
            float currentPairCount = _pairNumberPerStageList[_currentStage];
            float baseWaitTime = Mathf.Pow(2, (currentPairCount - 1) / 2);
            float bonusWaitTime = Mathf.Clamp(currentPairCount - 3, 0, float.MaxValue);
            float waitTime = Mathf.Clamp(baseWaitTime + bonusWaitTime, 2, float.MaxValue);
            yield return new WaitForSeconds(waitTime);
            FlipAllCard(false);
            yield return new WaitForSeconds(0.5f);
            _enabled = true;
            _timer.ResumeTimer();
        }

        /// <summary>
        /// Keeps the "next" banner up for a second before the new board is built.
        /// </summary>
        IEnumerator NextStage()
        {
            yield return new WaitForSeconds(1f);
            LayoutCards();
        }
        #endregion
    }
}
