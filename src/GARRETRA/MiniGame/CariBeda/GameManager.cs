/*
 * Sets up and runs a spot-the-difference round in which both halves of a pair of images start from
 * the same clean sprite and differ only by which overlay objects are visible. Awake reads a
 * LevelConfiguration (or the serialized default), lays out the checklist, clones the configured
 * overlay objects onto both images and picks the differences. Awake also sets up scoring and the
 * countdown timer. After the base class's start countdown, Update refreshes the timer text, plays
 * warning ticks and routes taps through DetectTouch. Each correct tap calls AddScore and disables
 * that pair through PairObjects. The round ends with a result panel when the timer runs out or
 * every difference is found.
 */
using GARRETRA.Utility;
using com.kleberswf.lib.core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.CariBeda
{
    /// <summary>
    /// Both components are fetched with GetComponent at the end of Awake, and RequireComponent
    /// makes sure they exist on this GameObject.
    /// </summary>
    [RequireComponent(typeof(Timer))]
    [RequireComponent(typeof(NormalScoringSystem))]
    public class GameManager : BaseGameManager
    {
        /// <summary>
        /// Animator trigger names: SHOW is used for the title, both image holders and each
        /// checklist slot, and SHAKE for a wrong tap.
        /// </summary>
        private const string SHOW = "Show";
        private const string SHAKE = "Shake";

        /// <summary>
        /// Replaced in Awake by the configuration's DifferenceCount; it is the number of finds that
        /// ends the round and the divisor for the per-find score.
        /// </summary>
        [SerializeField] private int _questionCount = 5;
        [SerializeField, Header("Cari Perbedaan")] private LevelConfiguration _defaultConfiguration;
        [SerializeField] private PairObjects _pairManager;

        [SerializeField] private Camera _minigameCamera;

        [Header("Scoring")]
        [SerializeField] private int _correctAnswerPoint;

        [SerializeField] private float _wrongTimePenalty;
        [SerializeField] private float _wrongCooldownPenalty;

        [Header("Game")]
        [SerializeField] private Text _UITimer;

        [SerializeField] private Text _UITitle;
        [SerializeField] private Image _backgroundHolder;
        [SerializeField] private SpriteRenderer _targetImageHolder;
        [SerializeField] private SpriteRenderer _gameImageHolder;
        [SerializeField] private Canvas _markerCanvas;
        [SerializeField] private GameObject _markerPrefab;
        [SerializeField] private Image _tutorialImageHolder;

        [Header("Animators")]
        [SerializeField] private Animator _titleTextAnim;
        [SerializeField] private Animator _targetImageHolderAnim;
        [SerializeField] private Animator _gameImageHolderAnim;
        [SerializeField] private Animator[] _activeCheckAnim;
        [SerializeField] private GameObject[] _checkObject;

        [Header("Sound Effects")]
        [SerializeField] private AudioDetail _timeUpSFX;
        [SerializeField] private AudioDetail _correctSFX;
        [SerializeField] private AudioDetail _tapPenaltySFX;

        [Header("Visual Effects")]
        [SerializeField] private ParticleSystem _correctFX;
        [SerializeField] private ParticleSystem _checklistFX;

        /// <summary>
        /// Local positions of the overlay objects, keyed by Id, recorded before they are reparented
        /// so both copies can be put back at the same spots.
        /// </summary>
        private List<ItemPosition> _objectPositions;
        private NormalScoringSystem _scoringSystem;
        private Timer _timer;
        private Vector2 _inputPos;
        private RaycastHit2D _hitInfo;
        private bool _countDownCompleted;
        [SerializeField] private float _duration = 60f;
        /// <summary>
        /// Seconds left until the next warning tick; Update only counts it down once the timer
        /// reaches 11 seconds or less.
        /// </summary>
        private float _secondsCounter = 1;
        private bool _isResultShown;
        private bool _wrongTapDetected;
        private float _wrongTapDelay;
        private int _wrongTapCount;
        private int _foundCount;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance is null before this object wakes and
        /// after it is destroyed.
        /// </summary>
        private static GameManager _instance;

        public static GameManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Taps and timer display are processed only while all of these hold: timer running, not
        /// paused, tutorial panel hidden, start countdown finished and differences still left to
        /// find.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return
                    _timer.IsActive &&
                    !_isGamePaused &&
                    !_tutorial.Panel.activeInHierarchy &&
                    _countDownCompleted &&
                    !GameOver;
            }
        }

        /// <summary>
        /// Becomes true as soon as the found count reaches the question count, which also turns
        /// Enabled off and stops further taps.
        /// </summary>
        public bool GameOver
        {
            get { return _foundCount >= _questionCount; }
        }

        protected override void Awake()
        {
            base.Awake();

            // With no tutorial sprite the image is made fully transparent rather than showing an
            // empty white box.
            if (_tutorialImageHolder.sprite == null)
            {
                _tutorialImageHolder.color = Color.clear;
            }

            _instance = this;

            // Both image holders start at zero scale and only appear when StartGame fires their
            // Show triggers.
            _targetImageHolderAnim.transform.localScale = Vector3.zero;
            _gameImageHolderAnim.transform.localScale = Vector3.zero;

            // Any level configuration on GameData that is not a CariBeda LevelConfiguration makes
            // the cast return null, which falls back to the inspector default.
            LevelConfiguration configuration = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (configuration == null)
            {
                configuration = _defaultConfiguration;
            }

            //  setup active animator
            var differentCount = configuration.DifferenceCount;
            int totalChecklist;
            // An even difference count drops and hides the last checklist slot so the active slots
            // can be centred. For example, 7 slots with 4 differences leaves 6 slots; 7 slots with
            // 5 differences keeps all 7.
            if (differentCount % 2 == 0)
            {
                totalChecklist = _checkObject.Length - 1;
                _checkObject[_checkObject.Length - 1].gameObject.SetActive(false);
            }
            else
            {
                totalChecklist = _checkObject.Length;
            }

            _activeCheckAnim = new Animator[differentCount];
            // Centres the active slots among the remaining ones. With 6 slots and 4 differences,
            // offset is 1 and maxOffset is 5, so slots 1 to 4 get animators and slots 0 and 5 are
            // made transparent.
            int offset = (totalChecklist - differentCount) / 2;
            int maxOffset = totalChecklist - offset;
            int indexOffset = 0;
            for (int i = 0; i < totalChecklist; i++)
            {
                if (i >= offset && i < maxOffset)
                {
                    _activeCheckAnim[indexOffset] = _checkObject[i].GetComponentInChildren<Animator>();
                    indexOffset++;
                }
                else
                {
                    // Unused slots stay in the layout but become invisible, which keeps the
                    // spacing of the active ones.
                    _checkObject[i].GetComponent<Image>().color = Color.clear;
                }
            }

            //  set config
            _UITitle.text = configuration.Title;
            // A null background keeps whatever sprite the holder already has.
            if (configuration.Background != null)
            {
                _backgroundHolder.sprite = configuration.Background;
            }
            // Both holders get the clean image, so every visible difference comes from the overlay
            // objects handled below.
            _duration = configuration.Duration;
            _targetImageHolder.sprite = configuration.CleanImage;
            _gameImageHolder.sprite = configuration.CleanImage;
            _questionCount = configuration.DifferenceCount;

            // The prefab's direct children are the candidate differences; each child is expected
            // to carry a HiddenObject with a unique Id.
            GameObject configObject = Instantiate(configuration.CleanHiddenObjectPrefab);
            configObject.transform.SetParent(_gameImageHolder.gameObject.transform, true);
            configObject.transform.localPosition = Vector3.zero;
            configObject.transform.localScale = Vector3.one;

            var hiddenObjectChild = new List<GameObject>();
            for (int i = 0; i < configObject.transform.childCount; i++)
            {
                hiddenObjectChild.Add(configObject.transform.GetChild(i).gameObject);
            }

            // Shuffling decides which children become differences, because the split further down
            // uses the first _questionCount entries of this order.
            var childs = hiddenObjectChild.ToArray().Shuffle();
            _objectPositions = new List<ItemPosition>();
            HiddenObject[] hidenObjects = new HiddenObject[childs.Length];
            for (int i = 0; i < childs.Length; i++)
            {
                hidenObjects[i] = childs[i].GetComponent<HiddenObject>();

                var item = new ItemPosition(hidenObjects[i].Id, childs[i].transform.localPosition);
                _objectPositions.Add(item);
            }
            hiddenObjectChild.Clear();

            // delete the original hidden object configuration
            Destroy(configObject);

            // Clones of each overlay object become the target-side set. Destroy is deferred until
            // the end of the frame, and the originals are reparented under gameHolder below before
            // that happens.
            HiddenObject[] leftObjects = new HiddenObject[hidenObjects.Length];
            for (int i = 0; i < hidenObjects.Length; i++)
            {
                leftObjects[i] = Instantiate(hidenObjects[i]);
            }
            // A fresh holder under the target image gives the clones a zeroed, unit-scale parent
            // so their restored local positions match the game side.
            GameObject targetHolder = Instantiate(new GameObject());
            targetHolder.transform.SetParent(_targetImageHolder.gameObject.transform, true);
            targetHolder.transform.localPosition = Vector3.zero;
            targetHolder.transform.localScale = Vector3.one;
            for (int i = 0; i < leftObjects.Length; i++)
            {
                leftObjects[i].transform.parent = targetHolder.transform;
                leftObjects[i].transform.localScale = Vector3.one;
            }

            Debug.Log(targetHolder.transform.childCount);
            // Reparenting keeps world positions, so each child's local position is reset from the
            // recorded list by matching Id; the first matching Id wins.
            for (int i = 0; i < targetHolder.transform.childCount; i++)
            {
                for (int j = 0; j < _objectPositions.Count; j++)
                {
                    if (targetHolder.transform.GetChild(i).GetComponent<HiddenObject>().Id == _objectPositions[j].Id)
                    {
                        targetHolder.transform.GetChild(i).localPosition = _objectPositions[j].Position;

                        break;
                    }
                }
            }

            // The original overlay objects move to their own holder on the game image and get the
            // same Id-based position reset.
            GameObject gameHolder = Instantiate(new GameObject());
            gameHolder.transform.SetParent(_gameImageHolder.gameObject.transform, true);
            gameHolder.transform.localPosition = Vector3.zero;
            gameHolder.transform.localScale = Vector3.one;
            for (int i = 0; i < leftObjects.Length; i++)
            {
                hidenObjects[i].transform.parent = gameHolder.transform;
                hidenObjects[i].transform.localScale = Vector3.one;
            }

            for (int i = 0; i < gameHolder.transform.childCount; i++)
            {
                for (int j = 0; j < _objectPositions.Count; j++)
                {
                    if (gameHolder.transform.GetChild(i).GetComponent<HiddenObject>().Id == _objectPositions[j].Id)
                    {
                        gameHolder.transform.GetChild(i).localPosition = _objectPositions[j].Position;

                        break;
                    }
                }
            }

            // The first _questionCount shuffled objects are hidden on the game image but shown on
            // the target image, with colliders on both sides so tapping either copy counts. All
            // others are shown on both sides with colliders off, so they look identical and do
            // nothing when tapped.
            for (int i = 0; i < hidenObjects.Length; i++)
            {
                if (i < _questionCount)
                {
                    hidenObjects[i].HideObject();
                    hidenObjects[i].EnableCollider();
                    leftObjects[i].ShowObject();
                    leftObjects[i].EnableCollider();
                }
                else
                {
                    hidenObjects[i].ShowObject();
                    leftObjects[i].ShowObject();
                    hidenObjects[i].DisableCollider();
                    leftObjects[i].DisableCollider();
                }
            }

            // Left holds the target-side clones and right the game-side originals; DetectTouch
            // looks both up by Id for markers and disabling.
            _pairManager.LeftObject = leftObjects;
            _pairManager.RightObject = hidenObjects;

            _scoringSystem = GetComponent<NormalScoringSystem>();
            // Spreads 10000 points over the differences with integer truncation: 5 differences
            // give 2000 each and a max of 10000, while 3 give 3333 each and a max of 9999.
            _correctAnswerPoint = (int)(10000f/_questionCount);
            _scoringSystem.MaxScore = _correctAnswerPoint * _questionCount;
            _timer = GetComponent<Timer>();
            _timer.SetDuration(_duration);
            _timer.IsCountDown = true;
            // When the timer runs out, the synchronous ShowResult overload runs and shows the
            // panel at once.
            _timer.OnCountDownComplete = ShowResult;
        }

        protected override void OnStart()
        {
            // The label shows the full duration, truncated to whole seconds, during the start
            // countdown before the timer runs.
            _UITimer.text = ((int)_duration).ToString();
        }

        protected override void OnCountDownCompleted()
        {
            // This flag is the last Enabled condition to turn on, so taps are ignored until the
            // timer starts and the images are shown.
            _countDownCompleted = true;

            _timer.StartTimer();

            StartGame();
        }

        protected override void Update()
        {
            base.Update();

            if (Enabled)
            {
                if (_timer.IsActive)
                {
                    _UITimer.text = ((int)_timer.GetCurrentTimer()).ToString();

                    // From 11 seconds down, a tick plays each second while more than 4 seconds
                    // remain, then every half second. Because _secondsCounter starts at 1, the
                    // first tick comes about a second after the threshold is crossed.
                    if (_timer.GetCurrentTimer() <= 11)
                    {
                        _secondsCounter -= Time.deltaTime;
                        if (_secondsCounter < 0)
                        {
                            AudioManager.Instance.PlaySFX(_timeUpSFX, false);
                            if (_timer.GetCurrentTimer() > 4)
                            {
                                _secondsCounter = 1;
                            }
                            else
                            {
                                _secondsCounter = 0.5f;
                            }
                        }
                    }
                }

                DetectTouch();
            }

            // StartCoroutine runs ShowResult up to its first yield right away, so _isResultShown
            // is already true on the next frame and the coroutine starts only once.
            if (GameOver && !_isResultShown)
            {
                StartCoroutine(ShowResult(2f));
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Drops scene and asset references and clears the static Instance so nothing holds
            // onto this destroyed manager.
            _defaultConfiguration = null;
            _pairManager = null;
            _minigameCamera = null;
            _UITimer = null;
            _UITitle = null;
            _backgroundHolder = null;
            _targetImageHolder = null;
            _gameImageHolder = null;
            _markerCanvas = null;
            _markerPrefab = null;
            _tutorialImageHolder = null;
            _titleTextAnim = null;
            _targetImageHolderAnim = null;
            _gameImageHolderAnim = null;
            _activeCheckAnim = null;
            _checkObject = null;
            _timeUpSFX = null;
            _correctSFX = null;
            _tapPenaltySFX = null;
            _correctFX = null;
            _checklistFX = null;

            _objectPositions = null;
            _scoringSystem = null;
            _timer = null;
            _instance = null;
        }

        private void DetectTouch()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _inputPos = Input.mousePosition;
                // A zero-direction 2D raycast acts as a point test, hitting whichever collider
                // lies under the tapped world position.
                _hitInfo = Physics2D.Raycast(_minigameCamera.ScreenToWorldPoint(_inputPos), Vector2.zero);

                if (_hitInfo)
                {
                    if (_hitInfo.transform.gameObject.CompareTag("Tap Object"))
                    {
                        // Any hit on a "Tap Object" scores first, even if that object has no
                        // HiddenObject component and so gets no markers.
                        AddScore();

                        var hidenObject = _hitInfo.transform.gameObject.GetComponent<HiddenObject>();
                        if (hidenObject != null)
                        {
                            var currId = hidenObject.Id;

                            var positionLeft = _pairManager.GetLeftObjectPosition(currId);
                            var newMarkerLeft = Instantiate(_markerPrefab, positionLeft, Quaternion.identity);
                            newMarkerLeft.transform.SetParent(_markerCanvas.transform, true);

                            var positionRight = _pairManager.GetRightObjectPosition(currId);
                            var newMarkerRight = Instantiate(_markerPrefab, positionRight, Quaternion.identity);
                            newMarkerRight.transform.SetParent(_markerCanvas.transform, true);
                            Instantiate(_correctFX, _hitInfo.transform.gameObject.transform.position, Quaternion.identity);
                            // Turns off the colliders of both copies with this Id, so the same
                            // difference cannot be scored twice.
                            _pairManager.DisableObject(currId);
                        }
                        AudioManager.Instance.PlaySFX(_correctSFX, false);
                    }
                    else if (_hitInfo.transform.gameObject.CompareTag("Drop Zone"))
                    {
                        // Tapping a "Drop Zone" shakes the game image and plays a sound; it takes
                        // no points or time.
                        AddPenalty();
                        AudioManager.Instance.PlaySFX(_tapPenaltySFX, false);
                    }
                }
            }
        }

        /// <summary>
        /// Timer-complete path: shows the panel at once and forces the label to 0, since the last
        /// displayed value was truncated from a fractional time.
        /// </summary>
        private void ShowResult()
        {
            AudioManager.Instance.StopSFX(_timeUpSFX);
            _UITimer.text = "0";
            _timer.StopTimer();
            _isResultShown = true;
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }

        /// <summary>
        /// All-found path: stops the timer and warning sound at once, then waits the given seconds
        /// before showing the result panel.
        /// </summary>
        private IEnumerator ShowResult(float seconds)
        {
            AudioManager.Instance.StopSFX(_timeUpSFX);
            _isResultShown = true;
            _timer.StopTimer();
            yield return new WaitForSeconds(seconds);
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }

        private void StartGame()
        {
            _titleTextAnim.SetTrigger(SHOW);
            _targetImageHolderAnim.SetTrigger(SHOW);
            _gameImageHolderAnim.SetTrigger(SHOW);
        }

        /// <summary>
        /// Public entry point for pausing; the pause state itself is handled by the base class.
        /// </summary>
        public void Pause()
        {
            OnPaused();
        }

        public void AddPenalty()
        {
            _gameImageHolderAnim.SetTrigger(SHAKE);
        }

        public void AddScore()
        {
            _scoringSystem.AddScore(_correctAnswerPoint);
            // _foundCount indexes the active checklist animators, and the array is sized to the
            // difference count. Because GameOver disables taps at that count, the index stays in
            // range.
            Instantiate(_checklistFX, Vector3.zero, Quaternion.identity);

            _activeCheckAnim[_foundCount].SetTrigger(SHOW);
            _foundCount++;
        }
    }

    /// <summary>
    /// Snapshot of one overlay object's Id and local position, taken in Awake before any
    /// reparenting.
    /// </summary>
    public class ItemPosition
    {
        public string Id;
        public Vector3 Position;

        public ItemPosition(string id, Vector3 pos)
        {
            Id = id;
            Position = pos;
        }
    }
}
