using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.Masak;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.Timeline
{
    /// <summary>
    /// Runs the cooking game: the level's options are laid out, and each set shows goal
    /// ingredients with the amounts the dish needs. An option dragged into the pot counts one toward
    /// its goal; a goal met earns its score and uses the option up. When every goal of the last set
    /// is met, each second left adds to the score; the round also ends when the time is out.
    /// </summary>
    [RequireComponent(typeof(Timer))]
    [RequireComponent(typeof(MasakScoringSystem))]
    public class MasakGameManager : BaseGameManager
    {
        [Header("Masak Game Manager")]
        [SerializeField]
        private LevelConfigurations _defaultConfiguration;
        [SerializeField]
        private GameObject _panci;
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Transform _goalPanel;
        [SerializeField]
        private Transform _optionPanel;
        [SerializeField]
        private FoodIngredientGoal _goalPrefab;
        [SerializeField]
        private FoodIngredientOption _optionPrefab;
        [SerializeField]
        private Text _timerText;
        [SerializeField]
        private UIStarTracker _starTracker;
        [SerializeField]
        private AudioDetail _onSuccessSFX;

        private static MasakGameManager _instance;
        public static MasakGameManager Instance { get { return _instance; } }

        private LevelConfigurations _levelConfiguration;
        private Timer _timer;
        private MasakScoringSystem _scoringSystem;
        private List<FoodIngredientOption> _options = new List<FoodIngredientOption>();
        private List<FoodIngredientGoal> _goals = new List<FoodIngredientGoal>();
        private int _successCount;
        private int _currentSet;
        private bool _isFinished;

        public GameObject Panci { get { return _panci; } }

        protected override void Awake()
        {
            base.Awake();
            _instance = this;
            _timer = GetComponent<Timer>();
            _scoringSystem = GetComponent<MasakScoringSystem>();
        }

        /// <summary>
        /// The goals share what the time bonus leaves of the best score: with 10000, 60 s at 50 a
        /// second and 2 sets of 2 goals, each goal earns 1750.
        /// </summary>
        protected override void OnStart()
        {
            _levelConfiguration = Singleton<GameData>.Instance.LevelConfiguration as LevelConfigurations;
            if (_levelConfiguration == null)
            {
                _levelConfiguration = _defaultConfiguration;
            }

            FoodIngredient.LevelConfig = _levelConfiguration;
            _backgroundImage.sprite = _levelConfiguration.BackgroundImage;

            _timer.SetDuration(_levelConfiguration.MaxTime);
            _timer.IsCountDown = true;
            _timer.OnCountDownComplete = Finish;
            _timerText.text = (int)_levelConfiguration.MaxTime + string.Empty;

            _scoringSystem.FoodItemSuccessScore = (_scoringSystem.MaxScore - _levelConfiguration.MaxTime * _scoringSystem.BonusTimeScore)
                / (_levelConfiguration.CountGoal * _levelConfiguration.CountSet);
            _starTracker.InitView(_scoringSystem);
        }

        protected override void OnCountDownCompleted()
        {
            int[] types = new int[FoodIngredient.IngredientTypeCount];
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = i;
            }
            types = types.Shuffle();

            for (int i = 0; i < _levelConfiguration.CountOption; i++)
            {
                FoodIngredientOption option = Instantiate(_optionPrefab, _optionPanel);
                FoodIngredient item = option.FoodIngredientItem;
                item.Type = types[i];
                option.FoodIngredientItem = item;
                _options.Add(option);
            }

            GenerateGoals();
            _timer.StartTimer();
        }

        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                _timerText.text = Mathf.CeilToInt(_timer.GetCurrentTimer()) + string.Empty;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _defaultConfiguration = null;
            _panci = null;
            _backgroundImage = null;
            _goalPanel = null;
            _optionPanel = null;
            _goalPrefab = null;
            _optionPrefab = null;
            _timerText = null;
            _starTracker = null;
            _levelConfiguration = null;
            _timer = null;
            _scoringSystem = null;
            _options = null;
            _goals = null;
            _instance = null;
        }

        /// <summary>
        /// Counts one toward the first unmet goal of the food's type; true when that goal is met,
        /// false for a food no goal wants.
        /// </summary>
        public bool CheckFoodIngredientValidity(FoodIngredient value)
        {
            foreach (FoodIngredientGoal goal in _goals)
            {
                if (goal.Food.Type == value.Type && goal.Food.Quantity > 0)
                {
                    goal.Food.Quantity -= 1;
                    goal.SetQuantityText();

                    if (goal.Food.Quantity == 0)
                    {
                        goal.Food.SetTickVisibility(true);
                        goal.SetQuantityText(string.Empty);
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// A goal is met; the last goal of a set brings the next set, or ends the round.
        /// </summary>
        public void Success()
        {
            Singleton<AudioManager>.Instance.PlaySFX(_onSuccessSFX, false);
            _successCount++;
            _scoringSystem.AddScore(_scoringSystem.FoodItemSuccessScore);
            _starTracker.UpdateSlider(_scoringSystem.Score / _scoringSystem.MaxScore);

            if (_successCount < _goals.Count)
            {
                return;
            }

            _currentSet++;
            if (_currentSet < _levelConfiguration.CountSet)
            {
                StartCoroutine(DelayedGenerateGoals());
            }
            else
            {
                _scoringSystem.AddScore(Mathf.Floor(_timer.GetCurrentTimer()) * _scoringSystem.BonusTimeScore);
                Finish();
            }
        }

        /// <summary>
        /// The next set comes a frame later, once the drop that met the last goal has used up its option.
        /// </summary>
        private IEnumerator DelayedGenerateGoals()
        {
            yield return null;
            GenerateGoals();
        }

        /// <summary>
        /// The goals of a set are different ingredients among the options, each needed 1 to
        /// MaxGoalQuantity times; every option can be used again.
        /// </summary>
        private void GenerateGoals()
        {
            foreach (FoodIngredientGoal goal in _goals)
            {
                Destroy(goal.gameObject);
            }
            _goals.Clear();
            _successCount = 0;

            FoodIngredientOption[] options = _options.ToArray().Shuffle();
            for (int i = 0; i < _levelConfiguration.CountGoal; i++)
            {
                FoodIngredientGoal goal = Instantiate(_goalPrefab, _goalPanel);
                goal.Food = options[i].FoodIngredientItem;
                goal.Food.Quantity = Random.Range(1, _levelConfiguration.MaxGoalQuantity + 1);
                goal.SetQuantityText();
                _goals.Add(goal);
            }

            foreach (FoodIngredientOption option in _options)
            {
                option.FoodIngredientItem.SetInteractable(true);
            }
        }

        private void Finish()
        {
            if (_isFinished)
            {
                return;
            }

            _isFinished = true;
            _timer.StopTimer();
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }
    }
}
