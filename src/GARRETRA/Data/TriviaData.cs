/*
 * Describes one trivium entry: its id, name, online and bonus flags, bundle version, placement
 * numbers and a lock flag kept in PlayerPrefs. Save and Load touch only the lock flag, under a key
 * built from Id through PlayerPrefsKey.TriviumLock, so Id must be set first. Its shape mirrors
 * IslamicEncyclopediaData, but its bundle name comes from FormatNaming.Trivium.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class TriviaData : IPlayerPrefable
    {
        [UnityEngine.SerializeField] private string _id;
        [UnityEngine.SerializeField] private string _name;
        [UnityEngine.SerializeField] private bool _online;

        /// <summary>
        /// Entries start locked, and Load keeps that default when no value was ever saved.
        /// </summary>
        [UnityEngine.SerializeField] private bool _isLock = true;
        [UnityEngine.SerializeField] private bool _bonus;
        [UnityEngine.SerializeField] private int _mainAssetBundleVersion = 1;

        private string _mongoId;
        private string _seasonTitle;

        /// <summary>
        /// Arc and episode numbers start at -1 until assigned and, like the MongoId, ArcMongoId and
        /// season title, are not serialized.
        /// </summary>
        private int _arcNumber = -1;
        private int _episodeNumber = -1;

        private AssetBundleData _assetBundle;

        private string _arcMongoId;

        public TriviaData()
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
        
        public bool Online
        {
            get => _online;
            set => _online = value;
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

        public bool IsLock
        {
            get => _isLock;
            set => _isLock = value;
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
                // Built on first read when Name is null or empty and reused afterwards, so later
                // changes to Id or the version do not rename it.
                if (string.IsNullOrEmpty(_assetBundle.Name))
                {
                    _assetBundle = new AssetBundleData(FormatNaming.Trivium(MainIdentifier), MainAssetBundleVersion);
                }

                return _assetBundle;
            }
        }

        public void Save(bool directSave)
        {
            // Locked is stored as 1 and unlocked as 0. Without directSave the write stays in
            // memory until a later PlayerPrefs.Save.
            PlayerPrefs.SetInt(PlayerPrefsKey.TriviumLock(_id), _isLock ? 1 : 0);

            if (directSave)
            {
                PlayerPrefs.Save();
            }
        }

        public void Load()
        {
            _isLock = PlayerPrefs.GetInt(PlayerPrefsKey.TriviumLock(_id), 1) == 1;
        }
    }
}
