/*
 * Describes one encyclopedia entry with its id, name, explanation type, placement numbers and
 * bundle version, plus a lock flag kept in PlayerPrefs. Only the lock flag is saved and loaded,
 * under a key built from Id through PlayerPrefsKey.IslamicEncyclopediaLock, so Id must be set
 * before Save or Load. The asset bundle descriptor is built lazily from the lowercased Id and the
 * version.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class IslamicEncyclopediaData
    {
        [UnityEngine.SerializeField] private string _id;
        [UnityEngine.SerializeField] private string _name;

        [UnityEngine.SerializeField] private bool _isLock = true;
        [UnityEngine.SerializeField] private bool _online;
        [UnityEngine.SerializeField] private bool _bonus;

        [UnityEngine.SerializeField] private int _mainAssetBundleVersion = 1;

        [UnityEngine.SerializeField] private IslamicEncyclopediaData.ExplanationType _type;

        /// <summary>
        /// MongoId and ArcMongoId have no SerializeField, so Unity serialization does not keep
        /// them.
        /// </summary>
        private string _mongoId;
        private string _seasonTitle;
        /// <summary>
        /// Season, arc and episode numbers start at -1 until a caller assigns them, and they are
        /// not serialized.
        /// </summary>
        private int _seasonNumber = -1;
        private int _arcNumber = -1;
        private int _episodeNumber = -1;

        private AssetBundleData _assetBundle;

        private string _arcMongoId;
        
        public IslamicEncyclopediaData()
        {

        }

        public string MongoId
        {
            get { return _mongoId; }
            set { _mongoId = value; }
        }

        public string ArcMongoId
        {
            get => _arcMongoId;
            set => _arcMongoId = value;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SeasonTitle
        {
            get => _seasonTitle;
            set => _seasonTitle = value;
        }

        public IslamicEncyclopediaData.ExplanationType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int SeasonNumber
        {
            get => _seasonNumber;
            set => _seasonNumber = value;
        }

        public int ArcNumber
        {
            get => _arcNumber;
            set => _arcNumber = value;
        }

        public int EpisodeNumber
        {
            get => _episodeNumber;
            set => _episodeNumber = value;
        }

        public AssetBundleData AssetBundle
        {
            get
            {
                // Builds the descriptor on first read when its Name is null or empty. Once it has
                // a name it is reused, so later changes to Id or MainAssetBundleVersion are not
                // reflected.
                if (string.IsNullOrEmpty(_assetBundle.Name))
                {
                    _assetBundle = new AssetBundleData(FormatNaming.IslamicEncyclopedia(MainIdentifier), MainAssetBundleVersion);
                }

                return _assetBundle;
            }
        }

        public bool IsLock
        {
            get => _isLock;
            set => _isLock = value;
        }

        public bool Online
        {
            get => _online;
            set => _online = value;
        }

        public bool Bonus
        {
            get => _bonus;
            set => _bonus = value;
        }

        public string MainIdentifier => _id.ToLower();

        public int MainAssetBundleVersion
        {
            get => _mainAssetBundleVersion;
            set => _mainAssetBundleVersion = value;
        }

        public void Save(bool directSave)
        {
            // Stores 1 for locked and 0 for unlocked. Without directSave the value waits in memory
            // for a later PlayerPrefs.Save.
            PlayerPrefs.SetInt(PlayerPrefsKey.IslamicEncyclopediaLock(_id), _isLock ? 1 : 0);

            if (directSave)
            {
                PlayerPrefs.Save();
            }
        }

        public void Load()
        {
            // A missing key defaults to 1, so an entry that was never saved loads as locked,
            // matching the field's default of true.
            _isLock = PlayerPrefs.GetInt(PlayerPrefsKey.IslamicEncyclopediaLock(_id), 1) == 1;
        }

        public enum ExplanationType
        {
            Penjelasan,
            Ayat,
            Hadits
        }
    }
}
