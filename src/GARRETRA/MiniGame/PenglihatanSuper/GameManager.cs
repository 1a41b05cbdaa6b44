/*
 * Runs a timed find-the-target game over a set number of waves. Each wave scatters one of every
 * configured item inside a spawn rectangle and shows which item to find. Awake builds item data
 * from the chosen LevelConfiguration, OnCountDownCompleted starts the clock and the first wave,
 * and Update turns mouse clicks into 2D raycasts. PlayOnItemClick scores a correct hit and
 * rebuilds the field, or shakes a wrong item; the clock is stopped while a click is handled, which
 * also blocks further clicks. The game ends when the waves or the time run out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA.MiniGame.PenglihatanSuper
{
    [RequireComponent(typeof(Timer))]
    public class GameManager : BaseGameManager
    {
        #region Editor's properties
        [SerializeField]
        private Camera _minigameCamera;
        [SerializeField]
        private LevelConfiguration _defaultConfiguration;
        [SerializeField]
        private TargetItem _targetItemPrefab;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Transform _bottomLeftPoint;
        [SerializeField]
        private Transform _upperRightPoint;
        [SerializeField]
        private Text _UITimer;
        [SerializeField]
        private UIStarTracker _starTracker;
        [SerializeField]
        private Image _targetImage;
        [SerializeField]
        private int _waveCount;
        [SerializeField]
        private float _duration;
        [SerializeField]
        private AudioDetail _timeUpSFX;
        [SerializeField]
        private AudioDetail _correctSFX;
        [SerializeField]
        private AudioDetail _wrongSFX;
        [SerializeField]
        private GameObject _onCorrectFX;
        [SerializeField]
        private ParticleSystem _stageVFX;
        #endregion
        private int _currentWave = 0;
        private float _scorePerCorrect;
        private string _targetId;

        private Timer _timer;
        private NormalScoringSystem _scoringSystem;
        private bool _generateStageLock;
        private float _secondsCounter = 1f;
        private bool _resultShown = false;

        private Vector3 _inputPos;
        private RaycastHit2D _hitInfo;

        private TargetItemData[] _items;
        private List<TargetItem> _spawnedItems;

        /// <summary>
        /// Static handle to the live manager, set in Awake and cleared in OnDestroy.
        /// </summary>
        private static GameManager _instance;
        public static GameManager Instance
        {
            get { return _instance; }
        }

        protected override void Awake()
        {
            base.Awake();

            _instance = this;

            // Uses the level from GameData when it is of this game's type, otherwise the inspector
            // default.
            var config = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (config == null)
                config = _defaultConfiguration;
            _background.sprite = config.Background; //Init background

            int itemNumb = config.Items.Length;
            _items = new TargetItemData[itemNumb];

            // Each item's ID is its index as a string; the hit check compares these IDs.
            for (int i = 0; i < itemNumb; i++) //Init items
            {
                _items[i] = new TargetItemData();
                _items[i].SetTargetData(i.ToString(), config.Items[i]);
            }

            _timer = GetComponent<Timer>();
            _scoringSystem = GetComponent<NormalScoringSystem>();
            _starTracker.InitView(_scoringSystem);

            _currentWave = 0;
            _resultShown = false;
            _spawnedItems = new List<TargetItem>();
            _timer.SetDuration(_duration);
            _timer.IsCountDown = true;
            _timer.OnCountDownComplete = EndGame;
            // The target hint stays invisible until the pre-game countdown ends.
            _targetImage.color = Color.clear;
        }

        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
            GenerateStage();
            // Spreads 8000 points over the waves: 10 waves give 800 per correct hit.
            _scorePerCorrect = 8000f / _waveCount;
            _targetImage.color = Color.white;
        }

        /// <summary>
        /// Besides the timer text and the same final-seconds ticking, clicks are only read while
        /// the clock runs, so they are ignored while a hit is handled and between waves.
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
                DetectTouch();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _minigameCamera = null;
            _defaultConfiguration = null;
            _targetItemPrefab = null;
            _background = null;
            _bottomLeftPoint = null;
            _upperRightPoint = null;
            _UITimer = null;
            _starTracker = null;
            _targetImage = null;
            _timeUpSFX = null;
            _correctSFX = null;
            _wrongSFX = null;
            _onCorrectFX = null;
            _stageVFX = null;
            _timer = null;
            _items = null;
            _spawnedItems = null;
            _scoringSystem = null;
            _instance = null;
        }

        void DetectTouch()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _inputPos = Input.mousePosition;
                // Converts the mouse position to world space with the minigame camera and casts a
                // zero-length ray, which hits whatever 2D collider contains that point.
                _hitInfo = Physics2D.Raycast(_minigameCamera.ScreenToWorldPoint(_inputPos), Vector2.zero);

                if (_hitInfo)
                {
                    Debug.Log("Hit " + _hitInfo.transform.name);
                    if (_hitInfo.transform.gameObject.GetComponent<TargetItem>() != null)
                        StartCoroutine(PlayOnItemClick(_hitInfo.transform.gameObject.GetComponent<TargetItem>()));
                }
            }
        }

        /// <summary>
        /// Picks a random target item and places it anywhere between the two corner points with no
        /// overlap check. Every other item then needs a spot that SpawnPosIsClear accepts with
        /// radius 1.
        /// </summary>
        void GenerateStage()
        {
            _generateStageLock = true;
            int targetValue = UnityEngine.Random.Range(0, _items.Length);

            _targetId = _items[targetValue].Id;

            float randomPointX, randomPointY;
            randomPointX = UnityEngine.Random.Range(_bottomLeftPoint.position.x, _upperRightPoint.position.x);
            randomPointY = UnityEngine.Random.Range(_bottomLeftPoint.position.y, _upperRightPoint.position.y);
            var defaultSpawn = Instantiate(_targetItemPrefab, new Vector3(randomPointX, randomPointY),
                Quaternion.identity);
            defaultSpawn.SetTargetItem(_items[targetValue].Id, _items[targetValue].Sprite);
            _spawnedItems.Add(defaultSpawn);
            // Each item animates at a random speed multiplier between 0.5 and 1.5.
            defaultSpawn.Anim.SetFloat("Multiplier",UnityEngine.Random.Range(0.5f,1.5f));

            for (int i = 0; i < _items.Length; i++)
            {
                if (i != targetValue)
                {
                    // Allows up to 101 retries after the first try. An item that never finds a
                    // clear spot is left out of this wave, but the target always appears.
                    int loopAmount = 100; //Spawn Into Location Logic
                    randomPointX = UnityEngine.Random.Range(_bottomLeftPoint.position.x, _upperRightPoint.position.x);
                    randomPointY = UnityEngine.Random.Range(_bottomLeftPoint.position.y, _upperRightPoint.position.y);

                    bool posIsClear = SpawnPosIsClear(new Vector3(randomPointX, randomPointY), 1f);
                    while (loopAmount >= 0 && posIsClear == false)
                    {
                        randomPointX = UnityEngine.Random.Range(_bottomLeftPoint.position.x,
                            _upperRightPoint.position.x);
                        randomPointY = UnityEngine.Random.Range(_bottomLeftPoint.position.y,
                            _upperRightPoint.position.y);
                        posIsClear = SpawnPosIsClear(new Vector3(randomPointX, randomPointY), 1f);
                        loopAmount--;
                    }

                    if (posIsClear)
                    {
                        var go = Instantiate(_targetItemPrefab, new Vector3(randomPointX, randomPointY),
                            Quaternion.identity);
                        go.SetTargetItem(_items[i].Id, _items[i].Sprite);
                        _spawnedItems.Add(go);
                        go.Anim.SetFloat("Multiplier",UnityEngine.Random.Range(0.5f,1.5f));
                    }
                }
            }
            _targetImage.sprite = _items[targetValue].Sprite;
            Canvas.ForceUpdateCanvases();
            _generateStageLock = false;
        }



        /// <summary>
        /// Handles a click on a spawned item with the clock stopped: a correct hit scores and
        /// advances the wave, while a wrong one just shakes the item.
        /// </summary>
        private IEnumerator PlayOnItemClick(TargetItem item)
        {
            _timer.StopTimer();
            if (item.Id == _targetId)
            {
                AudioManager.Instance.PlaySFX(_correctSFX);
                _scoringSystem.AddScore(_scorePerCorrect);
                Instantiate(_onCorrectFX, item.transform.position, _onCorrectFX.transform.rotation);
                item.transform
                        .DOScale(Vector3.one * 1.5f, 0.1f)
                        .OnComplete(() => item.transform
                            .DOScale(Vector3.one * 1.2f, 0.4f));

                _currentWave++;
                // The star slider follows waves completed, not score.
                _starTracker.UpdateSlider(_currentWave / (float)_waveCount);
                yield return new WaitForSeconds(0.8f);
                if (_currentWave < _waveCount)
                {
                    // Fades the hint out and plays each item's destroy animation, destroying it a
                    // second later. After 1.5 s it builds the next wave, resumes the clock and
                    // fades the hint back in.
                    _targetImage.GetComponent<Image>().DOFade(0f, 1f);
                    if (_spawnedItems.Count > 0)
                    {
                        for (int i = 0; i < _spawnedItems.Count; i++)
                        {
                            _spawnedItems[i].Anim.SetTrigger("Destroy");
                            Destroy(_spawnedItems[i].gameObject, 1f);
                        }
                        _spawnedItems.Clear();
                    }
                    yield return new WaitForSeconds(1.5f);
                    GenerateStage();
                    while (_generateStageLock)
                    {
                        yield return null;
                    }
                    _timer.ResumeTimer();
                    _targetImage.GetComponent<Image>().DOFade(1f, 1f);

                }
                else
                {
                    // After the last wave, EndGame runs half a second later and the clock stays
                    // stopped.
                    Invoke("EndGame", 0.5f);
                }
            }
            else
            {
                AudioManager.Instance.PlaySFX(_wrongSFX);
                item.transform.DOPunchRotation(new Vector3(0, 0, 15), 1f, 10, 1f);
                // A wrong item costs no time or score; the clock simply resumes.
                _timer.ResumeTimer();
            }
        }

        void Pause()
        {
            OnPaused();
        }

        private void EndGame()
        {
            StartCoroutine(ShowResult());
        }

        /// <summary>
        /// Stops the stage effect and the warning tick, waits a second, then opens the result
        /// panel. _resultShown is checked before the wait and set after the panel opens.
        /// </summary>
        IEnumerator ShowResult()
        {
            _stageVFX.Stop();
            AudioManager.Instance.StopSFX(_timeUpSFX);
            if(!_resultShown)
            {
                yield return new WaitForSeconds(1f);
                // Score is waves × (8000 / waveCount, in integer division) plus 50 per remaining
                // second, truncated; stars are waves*3/waveCount. With all 10 of 10 waves found
                // and 12.6 s left, that gives 8000 + 630 = 8630 and 3 stars; 6 of 10 waves gives 1
                // star.
                ShowResultPanel((int)(_currentWave * (8000 / _waveCount) + (_timer.GetCurrentTimer()*50f)), _currentWave * 3 / _waveCount);
                _resultShown = true;
            }
        }

        /// <summary>
        /// True only when no 2D collider overlaps a circle of the given radius around pos.
        /// </summary>
        bool SpawnPosIsClear(Vector3 pos, float radius)
        {
            Collider2D[] col = Physics2D.OverlapCircleAll(pos, radius);
            if (col.Length > 0)
            {
                return false;
            }
            return true;
        }
    }
}
