/*
 * Runs one round of the delivery maze minigame. In Awake it loads a LevelConfiguration (or the
 * serialized default), spawns the player if none exists and arms a countdown Timer with the
 * level's duration. After the base countdown the timer starts and Enabled turns true; the player,
 * spawner and pickups all poll Enabled each frame. Target calls AddGoalItem for each delivery. The
 * round ends when the timer runs out or two seconds after every goal is delivered, and Update then
 * stops the timer and shows the scored result once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using com.kleberswf.lib.core;
using GARRETRA.MiniGame.Maze;

namespace GARRETRA.MiniGame.AntarBarang
{
    /// <summary>
    /// Awake fetches both components with GetComponent, and these attributes make sure they are
    /// present on the same object.
    /// </summary>
    [RequireComponent(typeof(Timer))]
    [RequireComponent(typeof(MazeScoringSystem))]
    public class GameManager : BaseGameManager
    {
        [SerializeField] private AudioDetail _timesUpSFX = default;
        [SerializeField] private Transform _minigameCamera = default;
        [SerializeField] private Text _UITimer = default;
        [SerializeField] private Text _UIProgress = default;
        [SerializeField] private GARRETRA.MiniGame.Maze.ProgressBar _progressBar = default;
        [SerializeField] private GameObject _shadowPrefab = default;

        //Powerups and collectables
        [SerializeField] private Image _buffSlotActive = default;
        [SerializeField] private Image _buffSlotInactive = default;
        [SerializeField] private Sprite _speedUpActiveSprite = default;
        [SerializeField] private Sprite _speedUpInactiveSprite = default;
        [SerializeField] private Sprite _speedDownActiveSprite = default;
        [SerializeField] private Sprite _speedDownInactiveSprite = default;
        [SerializeField] private Image _onGoalPickup = default;
        [SerializeField] private ParticleSystem _onGoalParticleEffect = default;

        //Level prefabs
        [SerializeField] private LevelConfiguration _defaultConfiguration = default;
        private GameObject[] _boundaryPrefabs;
        private GameObject[] _fieldPrefabs;
        private GoalPrefab[] _goalPrefabs;
        /// <summary>
        /// Popup sprites keyed by a goal type string, filled from the level configuration and
        /// searched by GetPopupSpriteForType.
        /// </summary>
        private GoalPopup[] _onGoalPickupSprites;

        //Misc.
        private MazeScoringSystem _scoringSystem;
        private Timer _timer;
        /// <summary>
        /// The delivered and total counts are floats so the progress ratio in AddGoalItem is not
        /// truncated by integer division; they are cast to int only for TotalCount and scoring.
        /// </summary>
        private float _terkirimCount;
        private float _totalCount;
        [SerializeField] private float _buffDuration = 5f;
        /// <summary>
        /// SetLevelConfiguration overwrites this with the configuration's Duration before Awake
        /// passes it to the timer.
        /// </summary>
        private float _duration = 60f;
        /// <summary>
        /// Seconds left on the current buff or debuff for the UI slot. It goes negative on expiry,
        /// which stops the fill update; PlayerController keeps its own counter for the actual speed
        /// change.
        /// </summary>
        private float _buffRemaining;
        /// <summary>
        /// Countdown to the next warning beep in the final seconds; it is reset to 1 or 0.5 after
        /// each beep.
        /// </summary>
        private float _secondsCounter = 1f;

        //Game Manager state
        private bool _countDownCompleted;
        private bool _isGameEnded;
        private bool _isResultShown;

        //Singleton implementation
        private static GameManager _instance;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy. Other components read it from Start and Update,
        /// so it is null before this Awake runs and after this object is destroyed.
        /// </summary>
        public static GameManager Instance { get { return _instance; } }

        //Misc. Getters
        public bool Enabled
        { get { return !_isGameEnded && !_isGamePaused && !_tutorial.Panel.activeInHierarchy && _countDownCompleted && !_isResultShown; } }
        /// <summary>
        /// True once deliveries reach the configured goal count; with a GoalCount of 0 it is
        /// already true at start.
        /// </summary>
        public bool GameCompleted { get { return _terkirimCount >= _totalCount; } }
        public float BuffDuration { get { return _buffDuration; } }
        public GameObject[] BoundaryPrefabs { get { return _boundaryPrefabs; } }
        public GameObject[] FieldPrefabs { get { return _fieldPrefabs; } }
        public GoalPrefab[] GoalPrefabs { get { return _goalPrefabs; } }
        public int TotalCount { get { return (int)_totalCount; } }

        protected override void Awake()
        {
            // SetLevelConfiguration must run before the timer setup below because it replaces
            // _duration. It also needs _minigameCamera assigned, since it sets that camera's
            // background.
            base.Awake();
            _instance = this;

            SetLevelConfiguration();

            // Spawn shadow
            if (_shadowPrefab != null)
            {
                // The shadow is created after SetLevelConfiguration, so a Player-tagged object
                // already exists when ShadowController first looks for one.
                Instantiate(_shadowPrefab);
            }

            // Get components
            _scoringSystem = GetComponent<MazeScoringSystem>();
            _timer = GetComponent<Timer>();

            // set timer
            _timer.SetDuration(_duration);
            _timer.IsCountDown = true;
            // When time runs out, EndGame only raises the end flag; Update then stops the timer
            // and shows the result.
            _timer.OnCountDownComplete = EndGame;
        }

        protected override void OnStart()
        {
            _terkirimCount = 0f;      //set game score to zero
            // Shows the full duration, truncated to whole seconds, until the timer starts.
            _UITimer.text = (int)_duration + string.Empty;  //show timer text
            _UIProgress.text = _terkirimCount + " dari " + _totalCount;
        }

        protected override void OnCountDownCompleted()
        {
            // The timer starts only here, so the time limit does not run during the base
            // countdown.
            _timer.StartTimer();
            _countDownCompleted = true;

            //Exclusive to minigame with marker
            Tracker.Instance.ShowTracker();
        }

        protected override void Update()
        {
            base.Update();

            if (Enabled)
            {
                //Update timer
                if (_timer.IsActive)
                {
                    // Remaining time is rounded up, so 10.2 seconds shows 11, and any negative
                    // value shows 0.
                    _UITimer.text = (_timer.GetCurrentTimer() > 0f ? Mathf.Ceil(_timer.GetCurrentTimer()) : 0f) + string.Empty;
                    _UIProgress.text = _terkirimCount + " dari " + _totalCount;

                    // Warning beeps in the last 11 seconds: each time the counter falls below zero
                    // a beep plays. The counter resets to 1 second while more than 4 seconds
                    // remain and to 0.5 after that, so the beeps double in rate near the end.
                    if (_timer.GetCurrentTimer() <= 11f)
                    {
                        _secondsCounter -= Time.deltaTime;

                        if (_secondsCounter < 0f)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX(_timesUpSFX, false);

                            if (_timer.GetCurrentTimer() > 4f)
                            {
                                _secondsCounter = 1f;
                            }
                            else
                            {
                                _secondsCounter = 0.5f;
                            }
                        }
                    }
                }

                //End game after a few seconds when game completed
                if (_terkirimCount >= _totalCount)
                {
                    // The coroutine hides the tracker, waits 2 seconds and then sets _isGameEnded.
                    // That turns Enabled off and lets the result branch below run.
                    StartCoroutine(EndAfterSeconds(2f));
                }

                //Update speed up and speed down time
                if (_buffRemaining >= 0f)
                {
                    // This counts down only while Enabled, so a pause freezes the slot's fill.
                    _buffRemaining -= Time.deltaTime;

                    //Update power up UI
                    float normalizedValue = _buffRemaining / _buffDuration;
                    _buffSlotActive.fillAmount = normalizedValue;
                }
            }

            //Get game ended result
            if (_isGameEnded)
            {
                // This sits outside the Enabled block because Enabled is false once the game has
                // ended.
                _timer.StopTimer();

                if (!_isResultShown)
                {
                    Debug.Log("Game end");
                    // ShowResult sets _isResultShown, so the result is computed and shown only
                    // once.
                    ShowResult();
                }
            }
        }

        protected override void OnDestroy()
        {
            // Besides the serialized and cached references, this clears the static _instance, so
            // GameManager.Instance returns null after this object is destroyed.
            base.OnDestroy();
            _timesUpSFX = null;
            _minigameCamera = null;
            _UITimer = null;
            _UIProgress = null;
            _progressBar = null;
            _shadowPrefab = null;
            _buffSlotActive = null;
            _buffSlotInactive = null;
            _speedUpActiveSprite = null;
            _speedUpInactiveSprite = null;
            _speedDownActiveSprite = null;
            _speedDownInactiveSprite = null;
            _onGoalPickup = null;
            _onGoalParticleEffect = null;
            _defaultConfiguration = null;
            _boundaryPrefabs = null;
            _fieldPrefabs = null;
            _goalPrefabs = null;
            _onGoalPickupSprites = null;
            _scoringSystem = null;
            _timer = null;
            _instance = null;
        }

        /// <summary>
        /// Toggles between the base class's resume and pause handlers, depending on _isGamePaused.
        /// </summary>
        public void Pause()
        {
            if (_isGamePaused)
            {
                OnResumed();
            }
            else
            {
                OnPaused();
            }
        }

        /// <summary>
        /// Called by PlayerController on a speed-up pickup. It swaps both slot images to the
        /// speed-up sprites and refills the slot timer, replacing any debuff display that is
        /// running.
        /// </summary>
        public void ActivateBuff()
        {
            _buffSlotActive.sprite = _speedUpActiveSprite;
            _buffSlotInactive.sprite = _speedUpInactiveSprite;
            _buffRemaining = _buffDuration;
        }

        /// <summary>
        /// Mirror of ActivateBuff for the speed-down state, so whichever pickup came last decides
        /// the slot's look.
        /// </summary>
        public void ActivateDebuff()
        {
            _buffSlotActive.sprite = _speedDownActiveSprite;
            _buffSlotInactive.sprite = _speedDownInactiveSprite;
            _buffRemaining = _buffDuration;
        }

        /// <summary>
        /// Called by Target once per delivered item. It raises the count that drives the progress
        /// text, completion and scoring, then shows that type's popup and restarts the feedback
        /// effects.
        /// </summary>
        public void AddGoalItem(string goalType)
        {
            _terkirimCount++;

            _onGoalPickup.sprite = GetPopupSpriteForType(goalType);

            //If animation exists, play the animation, otherwise let it disappear
            if (_onGoalPickup.GetComponent<Animator>() != null)
            {
                // Plays from normalized time 0 on the default layer, so back-to-back deliveries
                // replay the popup from the beginning.
                _onGoalPickup.GetComponent<Animator>().Play("Popup_Show", -1, 0f);
            }

            // Stopping before Play restarts the effect even if the previous burst is still
            // running.
            _onGoalParticleEffect.Stop(true);
            _onGoalParticleEffect.Play(true);

            // Float division gives the delivered fraction; for example, 3 of 10 gives 0.3.
            _progressBar.UpdateProgress(_terkirimCount / _totalCount);
        }

        private void ShowResult()
        {
            Singleton<AudioManager>.Instance.StopSFX(_timesUpSFX);
            _isResultShown = true;
            _UITimer.text = (_timer.GetCurrentTimer() > 0f ? Mathf.Ceil(_timer.GetCurrentTimer()) : 0f) + string.Empty;

            Debug.Log("Game ended");
            // Passes the delivered and total counts, completion and the remaining seconds
            // truncated to an int; the score and star rating computed here feed the base result
            // panel.
            _scoringSystem.CalculateResult(
                (int)_terkirimCount,
                (int)_totalCount,
                0,
                GameCompleted,
                (int)_timer.GetCurrentTimer());
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }

        /// <summary>
        /// Compares type strings without regard to case and falls back to the first entry when none
        /// matches, so the popup array needs at least one element.
        /// </summary>
        private Sprite GetPopupSpriteForType(string type)
        {
            for (int x = 0; x < _onGoalPickupSprites.Length; x++)
            {
                if (_onGoalPickupSprites[x].Type.ToLower() == type.ToLower())
                {
                    return _onGoalPickupSprites[x].Sprite;
                }
            }

            Debug.Log("Type not found");
            return _onGoalPickupSprites[0].Sprite;
        }

        /// <summary>
        /// Hides the tracker at once but sets the end flag only after the wait.
        /// </summary>
        private IEnumerator EndAfterSeconds(float seconds)
        {
            //Exclusive to minigame with marker
            Tracker.Instance.HideTracker();

            yield return new WaitForSeconds(seconds);
            _isGameEnded = true;
        }

        /// <summary>
        /// Timer callback for running out of time; unlike the completion path, it ends the game at
        /// once.
        /// </summary>
        private void EndGame()
        {
            //Exclusive to minigame with marker
            Tracker.Instance.HideTracker();

            _isGameEnded = true;
        }

        private void SetLevelConfiguration()
        {
            // Uses the configuration stored in GameData when it is a LevelConfiguration, otherwise
            // the serialized default, which must then be assigned.
            var config = Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;
            if (config == null)
            {
                config = _defaultConfiguration;
            }

            // The configured player is spawned at the origin only when no Player-tagged object is
            // already in the scene.
            if (GameObject.FindGameObjectWithTag("Player") == null)
            {
                Instantiate(config.Player, Vector3.zero, Quaternion.identity);
            }

            _boundaryPrefabs = config.BoundaryPrefabs;
            _fieldPrefabs = config.FieldPrefabs;
            _goalPrefabs = config.GoalPrefabs;
            // GoalCount sets the completion threshold here and also, through TotalCount, how many
            // goal items SpawnManager places.
            _totalCount = config.GoalCount;
            _onGoalPickupSprites = config.GoalPopup;
            _duration = config.Duration;

            _minigameCamera.GetComponent<Camera>().backgroundColor = config.BackgroundColor;
        }
    }
}
