/*
 * Holds one level's settings as an asset: wall, field and goal prefabs, goal popups, the required
 * delivery count, the time limit, the player prefab and the camera background. GameManager copies
 * these values in Awake, and SpawnManager reads them back through GameManager.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.AntarBarang
{
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField] private GameObject[] _boundaryPrefabs;
        [SerializeField] private GameObject[] _fieldPrefabs;
        [SerializeField] private GoalPrefab[] _goalPrefabs;
        [SerializeField] private GoalPopup[] _goalPopup;
        /// <summary>
        /// SpawnManager needs at least this many Drop Zone objects in the spawned field prefabs.
        /// </summary>
        [SerializeField] private int _goalCount = 10;
        [SerializeField] private Color _backgroundColor;
        [SerializeField] private GameObject _player;
        [SerializeField] private float _duration = 90f;

        public GameObject[] BoundaryPrefabs { get { return _boundaryPrefabs; } }
        public GameObject[] FieldPrefabs { get { return _fieldPrefabs; } }
        public GoalPrefab[] GoalPrefabs { get { return _goalPrefabs; } }
        public GoalPopup[] GoalPopup { get { return _goalPopup; } }
        public GameObject Player { get { return _player; } }
        public Color BackgroundColor { get { return _backgroundColor; } }
        public float Duration { get { return _duration; } }
        public int GoalCount { get { return _goalCount; } }
    }
}
