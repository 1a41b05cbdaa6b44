/*
 * Spawns the maze's goals, pickups and moving hazards. Start places goal items until
 * MazeGameManager's TargetItemCount is reached, then sets each item's countdown to its
 * SpawnInterval. Update runs only while the manager reports the timer as running: it lowers every
 * countdown by frame time, spawns each item whose countdown has dropped below zero, and resets
 * that countdown to the interval. Random placement tries points in the square from -26 to 26 and
 * rejects any point whose check circle overlaps a 2D collider. SetSpawnables replaces the item
 * definitions from a LevelConfiguration; its goal and starting intervals only take effect if it is
 * called before Start.
 */
using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// Pairs a prefab with the seconds between spawns. A null Item switches that spawner off. An
    /// interval left at -1 keeps the countdown below zero after every reset, so the item spawns on
    /// each running frame.
    /// </summary>
    [System.Serializable]
    public class SpawnedItem {
        public GameObject Item = null;
        public float SpawnInterval = -1f;
    }

    public class SpawnManager: MonoBehaviour {
        [SerializeField] private GameObject _target = null;
        [SerializeField] private SpawnedItem _bonus = null;
        [SerializeField] private SpawnedItem _movingObstacle = null;
        [SerializeField] private SpawnedItem _enlarge = null;
        [SerializeField] private SpawnedItem _shrink = null;
        [SerializeField] private SpawnedItem _haste = null;
        [SerializeField] private SpawnedItem _slow = null;

        /// <summary>
        /// Upper bound for _retryCount in Start's goal loop.
        /// </summary>
        [SerializeField] private int _maximumRetry = 0;

        private float _obstacleSpawnTime = 0f;
        private float _enlargeSpawnTime = 0f;
        private float _shrinkSpawnTime = 0f;
        private float _hasteSpawnTime = 0f;
        private float _slowSpawnTime = 0f;
        private float _bonusSpawnTime = 0f;
        
        private int _targetCount = 0;
        private int _count = 0;
        private int _retryCount = 0;

        private bool _isAsteroidSpawned = false;
        private bool _isGameOngoing = false;
        private void Start() {
            _isGameOngoing = false;

            _count = 0;
            _retryCount = 0;
            _targetCount = MazeGameManager.Instance.TargetItemCount;

            // The loop ends only once _targetCount goals are placed; with a count of 0 nothing
            // spawns. _retryCount cycles from 0 up to _maximumRetry and back to 0 without stopping
            // the loop. The GameObject result converts to true when an instance was created.
            while (_count < _targetCount)
            {
                bool isTargetSpawned = SpawnAtRandom(_target);

                if (isTargetSpawned)
                {
                    _count += 1;
                }
                else if (_retryCount < _maximumRetry)
                {
                    _retryCount += 1;
                }
                else
                {
                    _retryCount = 0;
                }
            }

            // Only the obstacle's countdown is guarded here. Without a prefab it stays at 0 and is
            // skipped by both the countdown and the spawn pass.
            if (_movingObstacle.Item != null)
            {
                 _obstacleSpawnTime = _movingObstacle.SpawnInterval;
            }
            _shrinkSpawnTime = _shrink.SpawnInterval;
            _slowSpawnTime = _slow.SpawnInterval;
            _hasteSpawnTime = _haste.SpawnInterval;
            _enlargeSpawnTime = _enlarge.SpawnInterval;
            _bonusSpawnTime = _bonus.SpawnInterval;
        }

        private void Update()
        {
            // Countdowns and spawns both pause while the timer status is false.
            _isGameOngoing = MazeGameManager.Instance.GetTimerStatus();
            if (_isGameOngoing)
            {
                DecreaseSpawnTimer();
                TryToSpawnItems();
            }
        }

        private void OnDestroy() {
            _target = null;
            _bonus = null;
            _movingObstacle = null;
            _enlarge = null;
            _shrink = null;
            _haste = null;
            _slow = null;
        }

        public void SetSpawnables(LevelConfiguration levelConfiguration)
        {
            _haste = levelConfiguration.Haste;
            _slow = levelConfiguration.Slow;
            _shrink = levelConfiguration.Shrink;
            _enlarge = levelConfiguration.Expand;
            _bonus = levelConfiguration.Bonus;
            _target = levelConfiguration.Goal;
            _movingObstacle = levelConfiguration.MovingObstacle;
        }

        /// <summary>
        /// The int overload of Random.Range excludes its upper bound, so each start axis is an
        /// integer from 30 to 39 or from -40 to -31, and neither axis is ever zero. The end point
        /// lands in the opposite corner zone on both axes. For example, a start of (35, -32) gives
        /// an end x from -40 to -31 and an end y from 30 to 39.
        /// </summary>
        private void SpawnAsteroid()
        {
            float asteroidSpawnRangeX1 = UnityEngine.Random.Range(30, 40);
            float asteroidSpawnRangeY1 = UnityEngine.Random.Range(30, 40);
            float asteroidSpawnRangeX2 = UnityEngine.Random.Range(-40, -30);
            float asteroidSpawnRangeY2 = UnityEngine.Random.Range(-40, -30);

            // Start position
            Vector3 startPosition = new Vector3(
                ChooseRandom(asteroidSpawnRangeX1, asteroidSpawnRangeX2), 
                ChooseRandom(asteroidSpawnRangeY1, asteroidSpawnRangeY2)
            );

            // End position
            float endX = 0f;
            float endY = 0f;

            if (startPosition.x > 0 && startPosition.y > 0)
            {
                endX = UnityEngine.Random.Range(-40, -30);
                endY = UnityEngine.Random.Range(-40, -30);
            }
            else if (startPosition.x > 0 && startPosition.y < 0)
            {
                endX = UnityEngine.Random.Range(-40, -30);
                endY = UnityEngine.Random.Range(30, 40);
            }
            else if (startPosition.x < 0 && startPosition.y > 0)
            {
                endX = UnityEngine.Random.Range(30, 40);
                endY = UnityEngine.Random.Range(-40, -30);
            }
            else 
            {
                endX = UnityEngine.Random.Range(30, 40);
                endY = UnityEngine.Random.Range(30, 40);
            }

            Vector3 endPosition = new Vector3(endX, endY);

            // The prefab must carry an Asteroid component, which receives both endpoints.
            GameObject asteroidObj = Instantiate(_movingObstacle.Item, startPosition, Quaternion.identity);

            Asteroid asteroid = asteroidObj.GetComponent<Asteroid>();
            asteroid.StartPosition = startPosition;
            asteroid.EndPosition = endPosition;
        }

        private float ChooseRandom(float a, float b)
        {
            // Picks a when the float draw is above 50, about half the time.
            return UnityEngine.Random.Range(0f, 100f) > 50 ? a : b;
        }

        /// <summary>
        /// Keeps calling SpawnAtRandom with no limit until a free spot is found. When isMoving is
        /// set, which only the bonus does, the prefab needs a SpaceCat. Its path runs from the
        /// spawn point one axis step of length distance: a start of (10, 4) with direction (1, 0)
        /// and distance 6 gives an end of (16, 4).
        /// </summary>
        private void TryToSpawn(SpawnedItem item, bool isMoving = false, float distance = 6f) {
            GameObject spawnedObj = SpawnAtRandom(item.Item);
            while (spawnedObj == null)
            {
                spawnedObj = SpawnAtRandom(item.Item);
            }

            if (isMoving)
            {
                SpaceCat spaceCat = spawnedObj.GetComponent<SpaceCat>();
                spaceCat.StartPosition = spaceCat.transform.position;
                spaceCat.EndPosition = spaceCat.transform.position + GetRandomDirection() * distance;
            }
        }

        private Vector3 GetRandomDirection() {
            Vector3[] directions = new Vector3[] {
                new Vector3(0f, 1f),
                new Vector3(1f, 0f),
                new Vector3(0f, -1f),
                new Vector3(-1f, 0f)
            };

            int index = UnityEngine.Random.Range(0, directions.Length);
            return directions[index];
        }

        /// <summary>
        /// The clearance radius is the half-diagonal of the prefab's Collider2D bounds plus 2.
        /// Extents of (1, 1) give about 1.41 + 2 = 3.41. Any collider inside that circle rejects
        /// the point and returns null.
        /// </summary>
        private GameObject SpawnAtRandom(GameObject item) {
            Vector3 spawnPos = new Vector3(
                UnityEngine.Random.Range(-26f, 26f),
                UnityEngine.Random.Range(-26f, 26f),
                0f
            );

            var hits = Physics2D.OverlapCircleAll(spawnPos, item.GetComponent<Collider2D>().bounds.extents.magnitude + 2f);

            if (hits.Length < 1)
            {
                return Instantiate(item, spawnPos, Quaternion.identity);
            }

            return null;
        }
        /// <summary>
        /// Decreases most of the timers that are subjected to time interval in the game
        /// </summary>
        private void DecreaseSpawnTimer() {
            // A countdown only runs while its item has a prefab, matching the checks in
            // TryToSpawnItems.
            if (_movingObstacle.Item != null)
            {
                _obstacleSpawnTime -= Time.deltaTime;
            }

            if (_shrink.Item != null)
            {
                _shrinkSpawnTime -= Time.deltaTime;
            }

            if (_slow.Item != null)
            {
                _slowSpawnTime -= Time.deltaTime;
            }

            if (_haste.Item != null)
            {
                _hasteSpawnTime -= Time.deltaTime;
            }

            if (_enlarge.Item != null)
            {
                _enlargeSpawnTime -= Time.deltaTime;
            }

            if (_bonus.Item != null)
            {
                _bonusSpawnTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Try to spawn items based on the spawners conditions
        /// </summary>
        private void TryToSpawnItems() {
            // A countdown must be strictly below zero. After spawning, it is reset to the full
            // interval rather than increased by it, so the overshoot is dropped: a 5-second
            // interval that reaches -0.02 spawns and restarts at 5. Spawns within one frame happen
            // in the order obstacle, shrink, slow, enlarge, haste, bonus.
            if (_obstacleSpawnTime < 0f && _movingObstacle.Item != null)
            {
                SpawnAsteroid();
                _obstacleSpawnTime = _movingObstacle.SpawnInterval;
            }

            if (_shrinkSpawnTime < 0f && _shrink.Item != null)
            {
                TryToSpawn(_shrink);
                _shrinkSpawnTime = _shrink.SpawnInterval;
            }
            
            if (_slowSpawnTime < 0f && _slow.Item != null)
            {
                TryToSpawn(_slow);
                _slowSpawnTime = _slow.SpawnInterval;
            }

            if (_enlargeSpawnTime < 0f && _enlarge.Item != null)
            {
                TryToSpawn(_enlarge);
                _enlargeSpawnTime = _enlarge.SpawnInterval;
            }
            
            if (_hasteSpawnTime < 0f && _haste.Item != null)
            {
                TryToSpawn(_haste);
                _hasteSpawnTime = _haste.SpawnInterval;
            }

            if (_bonusSpawnTime < 0f && _bonus.Item != null)
            {
                TryToSpawn(_bonus, true);
                _bonusSpawnTime = _bonus.SpawnInterval;
            }
        }
    }
}
