/*
 * Holds prefab references for the generated verse layout: rows, head, body and tail holders, drop
 * items and spawn points. Each reference is exposed through a read/write property and cleared in
 * OnDestroy.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
    public class PrefabGeneratedHolder : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector; the properties let other code read these prefabs or swap them
        /// out.
        /// </summary>
        [SerializeField]
        private GameObject _rowHolderPrefab;
        [SerializeField]
        private GameObject _headHolderPrefab;
        [SerializeField]
        private GameObject _bodyHolderPrefab;
        [SerializeField]
        private GameObject _tailHolderPrefab;
        [SerializeField]
        private GameObject _itemDropPrefab;
        [SerializeField]
        private GameObject _spawnPointPrefab;

        public GameObject RowHolderPrefab { get => _rowHolderPrefab; set => _rowHolderPrefab = value; }
        public GameObject HeadHolderPrefab { get => _headHolderPrefab; set => _headHolderPrefab = value; }
        public GameObject BodyHolderPrefab { get => _bodyHolderPrefab; set => _bodyHolderPrefab = value; }
        public GameObject TailHolderPrefab { get => _tailHolderPrefab; set => _tailHolderPrefab = value; }
        public GameObject ItemDropPrefab { get => _itemDropPrefab; set => _itemDropPrefab = value; }
        public GameObject SpawnPointPrefab { get => _spawnPointPrefab; set => _spawnPointPrefab = value; }
        /// <summary>
        /// Clears every reference when the holder is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            _rowHolderPrefab = null;
            _headHolderPrefab = null;
            _bodyHolderPrefab = null;
            _tailHolderPrefab = null;
            _itemDropPrefab = null;
            _spawnPointPrefab = null;
        }
    }
}
