using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// One level of the maze: the size of the maze and its wall piece, the goals to collect, the
    /// time allowed, and the items the SpawnManager brings in while the game runs. An item left
    /// empty is never spawned.
    /// </summary>
    public class LevelConfiguration : ScriptableObject
    {
        /// <summary>
        /// Cells along each side; with odd sizes a cell sits at the centre, where the ship starts.
        /// </summary>
        [SerializeField] private IntVector2 _size = new IntVector2(7, 7);
        [SerializeField] private float _cellSize = 4f;
        [SerializeField] private GameObject _wall;
        [SerializeField] private GameObject _goal;
        [SerializeField] private int _goalCount = 5;
        [SerializeField] private float _duration = 90f;
        [SerializeField] private SpawnedItem _haste = new SpawnedItem();
        [SerializeField] private SpawnedItem _slow = new SpawnedItem();
        [SerializeField] private SpawnedItem _shrink = new SpawnedItem();
        [SerializeField] private SpawnedItem _expand = new SpawnedItem();
        [SerializeField] private SpawnedItem _bonus = new SpawnedItem();
        [SerializeField] private SpawnedItem _movingObstacle = new SpawnedItem();

        public IntVector2 Size { get { return _size; } }
        public float CellSize { get { return _cellSize; } }
        public GameObject Wall { get { return _wall; } }
        public GameObject Goal { get { return _goal; } }
        public int GoalCount { get { return _goalCount; } }
        public float Duration { get { return _duration; } }
        public SpawnedItem Haste { get { return _haste; } }
        public SpawnedItem Slow { get { return _slow; } }
        public SpawnedItem Shrink { get { return _shrink; } }
        public SpawnedItem Expand { get { return _expand; } }
        public SpawnedItem Bonus { get { return _bonus; } }
        public SpawnedItem MovingObstacle { get { return _movingObstacle; } }
    }
}
