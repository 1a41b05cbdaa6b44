using UnityEngine;

namespace GARRETRA.MiniGame
{
    /// <summary>
    /// A goal a level can spawn. A limited goal is spawned exactly SpawnLimit times; the other goals
    /// fill the remaining places at random.
    /// </summary>
    [System.Serializable]
    public class GoalPrefab
    {
        [SerializeField]
        private MonoBehaviour _prefab;
        [SerializeField]
        private bool _limitSpawn;
        [SerializeField]
        private int _spawnLimit;

        public MonoBehaviour Prefab { get { return _prefab; } }
        public bool LimitSpawn { get { return _limitSpawn; } }
        public int SpawnLimit { get { return _spawnLimit; } }
    }
}
