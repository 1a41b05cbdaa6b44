/*
 * Builds the level at Start from the configuration GameManager loaded. It places a random wall
 * prefab at each boundary point and a random field prefab at each field point, then fills shuffled
 * Drop Zone objects with goal items: quantity-limited types first, random unlimited ones for the
 * rest. While the game is Enabled it periodically drops batches of speed-up and speed-down pickups
 * at random points inside a rectangle. Start relies on GameManager's Awake having already filled
 * the prefab arrays and goal count.
 */
using System.Collections.Generic;
using UnityEngine;
using GARRETRA.Utility;

namespace GARRETRA.MiniGame.AntarBarang
{
    public class SpawnManager : MonoBehaviour
    {
        //Wall data
        [SerializeField] private Transform[] _boundarySpawnPoints = default;

        private GameObject[] _boundaryPatternPrefab;

        //Pattern data
        [SerializeField] private Transform[] _spawnPoints = default;

        private GameObject[] _fieldPatternPrefab;
        private GoalPrefab[] _goalPrefabs;
        /// <summary>
        /// Indices into _goalPrefabs, split by whether the entry has LimitSpawn set.
        /// </summary>
        private List<int> _limitedIdx = new List<int>();
        private List<int> _nonLimitedIdx = new List<int>();
        private int _goalCount;
        private bool _limitExists;
        /// <summary>
        /// Number of drop zones already used by limited goals; the unlimited pass starts from this
        /// index.
        /// </summary>
        private int _limitedCount;

        //Power ups and debuffs
        [SerializeField] private Transform _lowerLeftPoint = default;
        [SerializeField] private Transform _upperRightPoint = default;
        [SerializeField] private GameObject _speedUpPowerup = default;
        [SerializeField] private float _speedUpSpawnInterval;
        [SerializeField] private GameObject _speedDownPowerup = default;
        [SerializeField] private float _speedDownSpawnInterval;

        private float _buffSpawnRemaining;
        private float _debuffSpawnRemaining;

        //Randomizer
        private Quaternion[] _rotation = new Quaternion[]{
            Quaternion.Euler(0, 0, 0),
            Quaternion.Euler(0, 180, 0)
                };

        private void Start()
        {
            //Get level configuration
            _boundaryPatternPrefab = GameManager.Instance.BoundaryPrefabs;
            _fieldPatternPrefab = GameManager.Instance.FieldPrefabs;
            _goalPrefabs = GameManager.Instance.GoalPrefabs;
            _goalCount = GameManager.Instance.TotalCount;

            //Spawn walls
            if (_boundaryPatternPrefab.Length > 0)
            {
                for (int x = 0; x < _boundarySpawnPoints.Length; x++)
                {
                    int index1 = Random.Range(0, _boundaryPatternPrefab.Length);
                    int index2 = Random.Range(0, _rotation.Length);
                    var item = Instantiate(_boundaryPatternPrefab[index1], _boundarySpawnPoints[x].position, _rotation[index2]);
                    item.transform.SetParent(_boundarySpawnPoints[x]);
                }
            }

            if (_fieldPatternPrefab.Length > 0)
            {
                //Spawn maze field
                for (int x = 0; x < _spawnPoints.Length; x++)
                {
                    int index1 = Random.Range(0, _fieldPatternPrefab.Length);
                    int index2 = Random.Range(0, _rotation.Length);
                    var item = Instantiate(_fieldPatternPrefab[index1], _spawnPoints[x].position, _rotation[index2]);
                    item.transform.SetParent(_spawnPoints[x]);
                }

                //Spawn goal items
                var dropZones = GameObject.FindGameObjectsWithTag("Drop Zone");

                //Shuffle drop zone to randomize position
                dropZones = ItemGenerator.Shuffle(dropZones);

                //Separate limited and non-limited spawn goal
                for (int x = 0; x < _goalPrefabs.Length; x++)
                {
                    if (_goalPrefabs[x].LimitSpawn)
                    {
                        _limitExists = true;
                        _limitedIdx.Add(x);
                    }
                    else
                    {
                        _nonLimitedIdx.Add(x);
                    }
                }

                //Spawn limited goal
                if (_limitExists)
                {
                    for (int x = 0; x < _limitedIdx.Count; x++)
                    {
                        int index = _limitedIdx[x];
                        for (int y = 0; y < _goalPrefabs[index].SpawnLimit; y++)
                        {
                            int index1 = Random.Range(0, _rotation.Length);
                            // Limited goals take consecutive shuffled zones; one entry with a
                            // SpawnLimit of 3 fills zones 0 to 2. There must be at least as many
                            // zones as the sum of all limits.
                            Vector3 spawnPos = dropZones[_limitedCount].transform.position;
                            Quaternion spawnRot = _rotation[index1];

                            var item = Instantiate(_goalPrefabs[index].Prefab, spawnPos, spawnRot) as Target;
                            item.transform.SetParent(dropZones[_limitedCount].transform);

                            _limitedCount++;
                        }
                    }
                }

                //Spawn the rest with non-limited item (random)
                for (int x = _limitedCount; x < _goalCount; x++)
                {
                    int rand = Random.Range(0, _nonLimitedIdx.Count);
                    int index = _nonLimitedIdx[rand];
                    int index1 = Random.Range(0, _rotation.Length);

                    Vector3 spawnPos = dropZones[x].transform.position;
                    Quaternion spawnRot = _rotation[index1];
                    var item = Instantiate(_goalPrefabs[index].Prefab, spawnPos, spawnRot) as Target;
                    item.transform.SetParent(dropZones[x].transform);
                }
            }

            //Set remaining spawn timer
            _buffSpawnRemaining = _speedUpSpawnInterval;
            _debuffSpawnRemaining = _speedDownSpawnInterval;
        }

        private void Update()
        {
            if (GameManager.Instance.Enabled)
            {
                //Spawn buff powerups
                _buffSpawnRemaining -= Time.deltaTime;
                // After every _speedUpSpawnInterval seconds of Enabled time, four speed-up pickups
                // appear at independent random positions between the two corner points. An
                // interval of zero or less spawns a batch on every Enabled frame.
                if (_buffSpawnRemaining <= 0f)
                {
                    for (int x = 0; x < 4; x++)
                    {
                        float spawnX = Random.Range(_lowerLeftPoint.position.x, _upperRightPoint.position.x);
                        float spawnY = Random.Range(_lowerLeftPoint.position.y, _upperRightPoint.position.y);
                        Instantiate(_speedUpPowerup, new Vector3(spawnX, spawnY), Quaternion.identity);
                    }
                    _buffSpawnRemaining = _speedUpSpawnInterval;
                }

                //Spawn debuff
                _debuffSpawnRemaining -= Time.deltaTime;
                if (_debuffSpawnRemaining <= 0f)
                {
                    // Debuffs use their own interval and spawn two at a time.
                    for (int x = 0; x < 2; x++)
                    {
                        float spawnX = Random.Range(_lowerLeftPoint.position.x, _upperRightPoint.position.x);
                        float spawnY = Random.Range(_lowerLeftPoint.position.y, _upperRightPoint.position.y);
                        Instantiate(_speedDownPowerup, new Vector3(spawnX, spawnY), Quaternion.identity);
                    }
                    _debuffSpawnRemaining = _speedDownSpawnInterval;
                }
            }
        }

        private void OnDestroy()
        {
            _boundarySpawnPoints = null;
            _spawnPoints = null;
            _lowerLeftPoint = null;
            _upperRightPoint = null;
            _speedUpPowerup = null;
            _speedDownPowerup = null;
            _boundaryPatternPrefab = null;
            _fieldPatternPrefab = null;
            _goalPrefabs = null;
            _limitedIdx = null;
            _nonLimitedIdx = null;
            _rotation = null;
        }
    }
}
