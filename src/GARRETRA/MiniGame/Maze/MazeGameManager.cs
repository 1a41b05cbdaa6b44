using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Runs a maze round: builds the level's maze, hands the level's items to the SpawnManager, and
    /// counts the goals the player collects until all are in, the time runs out or the player is
    /// destroyed. The timer and the scoring sit on this same object.
    /// </summary>
    [RequireComponent(typeof(Timer))]
    [RequireComponent(typeof(MazeScoringSystem))]
    public class MazeGameManager : BaseGameManager
    {
        [SerializeField] private LevelConfiguration _defaultConfiguration = default;
        [SerializeField] private SpawnManager _spawnManager = default;
        [SerializeField] private Transform _stage = default;
        [SerializeField] private Text _UITimer = default;
        [SerializeField] private Text _UIProgress = default;

        private static MazeGameManager _instance;
        public static MazeGameManager Instance { get { return _instance; } }

        private LevelConfiguration _configuration;
        private MazeScoringSystem _scoringSystem;
        private Timer _timer;
        private int _goalCount;
        private int _bonusCount;
        private bool _isGameEnded;

        public int TargetItemCount { get { return _configuration.GoalCount; } }

        /// <summary>
        /// The maze and the spawnables must be ready before the SpawnManager starts placing goals.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _instance = this;

            _configuration = Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;
            if (_configuration == null)
            {
                _configuration = _defaultConfiguration;
            }

            BuildMaze();
            _spawnManager.SetSpawnables(_configuration);

            _scoringSystem = GetComponent<MazeScoringSystem>();
            _timer = GetComponent<Timer>();
            _timer.SetDuration(_configuration.Duration);
            _timer.IsCountDown = true;
            _timer.OnCountDownComplete = EndGame;
        }

        protected override void OnStart()
        {
            _UITimer.text = (int)_configuration.Duration + string.Empty;
            _UIProgress.text = _goalCount + " dari " + TargetItemCount;
        }

        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
        }

        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                _UITimer.text = Mathf.Ceil(Mathf.Max(_timer.GetCurrentTimer(), 0f)) + string.Empty;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _defaultConfiguration = null;
            _spawnManager = null;
            _stage = null;
            _UITimer = null;
            _UIProgress = null;
            _configuration = null;
            _scoringSystem = null;
            _timer = null;
            _instance = null;
        }

        public bool GetTimerStatus()
        {
            return _timer.IsActive;
        }

        public void FreezeTimer()
        {
            _timer.StopTimer();
        }

        /// <summary>
        /// The last goal stops the clock; the result follows two seconds later.
        /// </summary>
        public void AddGoalItem()
        {
            _goalCount++;
            _UIProgress.text = _goalCount + " dari " + TargetItemCount;

            if (_goalCount >= TargetItemCount)
            {
                FreezeTimer();
                StartCoroutine(EndGameAfterSeconds(2f));
            }
        }

        public void AddBonusItem()
        {
            _bonusCount++;
        }

        /// <summary>
        /// Shows the result once, however the round ended.
        /// </summary>
        public void EndGame()
        {
            if (_isGameEnded)
            {
                return;
            }

            _isGameEnded = true;
            FreezeTimer();
            _scoringSystem.CalculateResult(
                _goalCount,
                TargetItemCount,
                _bonusCount,
                _goalCount >= TargetItemCount,
                (int)_timer.GetCurrentTimer());
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }

        private IEnumerator EndGameAfterSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            EndGame();
        }

        /// <summary>
        /// A maze of blocks: on a grid of (2w+1) x (2h+1) blocks the cells are the odd blocks, a
        /// random depth-first walk from the first cell opens the wall between each cell and the
        /// next, and a wall piece is placed on every block left closed. The grid is centred on the
        /// stage.
        /// </summary>
        private void BuildMaze()
        {
            int width = _configuration.Size.x * 2 + 1;
            int height = _configuration.Size.y * 2 + 1;
            bool[,] open = new bool[width, height];
            var path = new Stack<IntVector2>();

            open[1, 1] = true;
            path.Push(new IntVector2(1, 1));
            while (path.Count > 0)
            {
                IntVector2 cell = path.Peek();
                var next = new List<IntVector2>();
                foreach (IntVector2 step in new[] { new IntVector2(2, 0), new IntVector2(-2, 0), new IntVector2(0, 2), new IntVector2(0, -2) })
                {
                    int x = cell.x + step.x, y = cell.y + step.y;
                    if (x > 0 && x < width && y > 0 && y < height && !open[x, y])
                    {
                        next.Add(new IntVector2(x, y));
                    }
                }

                if (next.Count == 0)
                {
                    path.Pop();
                    continue;
                }

                IntVector2 chosen = next[UnityEngine.Random.Range(0, next.Count)];
                open[(cell.x + chosen.x) / 2, (cell.y + chosen.y) / 2] = true;
                open[chosen.x, chosen.y] = true;
                path.Push(chosen);
            }

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!open[x, y])
                    {
                        Vector3 position = new Vector3(x - width / 2, y - height / 2) * _configuration.CellSize;
                        GameObject wall = Instantiate(_configuration.Wall, position, Quaternion.identity);
                        wall.transform.SetParent(_stage, true);
                        wall.GetComponent<StageWall>().Coordinate = new IntVector2(x, y);
                    }
                }
            }
        }
    }
}
