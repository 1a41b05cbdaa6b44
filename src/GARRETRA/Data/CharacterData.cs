/*
 * Holds the serialized description of a playable character and persists only its lock state. The
 * lock flag is saved and loaded through PlayerPrefs under a key derived from the character's name.
 * The asset bundle descriptor is built on demand from the lowercased id and the main bundle
 * version.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class CharacterData : IPlayerPrefable
    {
        [SerializeField]
        string _id;
        [SerializeField]
        string _name;
        [SerializeField]
        bool _online;
        /// <summary>
        /// Characters start locked, and Load also treats a missing saved value as locked.
        /// </summary>
        [SerializeField]
        bool _isLock = true;
        [SerializeField]
        int _mainAssetBundleVersion = 1;
        string _mongoId;
        string _seasonTitle;
        string _arcMongoId;
        string _episodeId;
        /// <summary>
        /// -1 means no arc or episode has been assigned.
        /// </summary>
        int _arcNumber = -1;
        int _episodeNumber = -1;

        AssetBundleData _assetBundle;

        public CharacterData() { }
        /// <summary>
        /// Copies the identity, lock and bundle-version fields only. Season, arc, episode and the
        /// bundle descriptor keep their defaults in the copy.
        /// </summary>
        public CharacterData(CharacterData other)
        {
            _mongoId = other.MongoId;
            _id = other.Id;
            _name = other.Name;
            _isLock = other.IsLock;
            _online = other.Online;
            _mainAssetBundleVersion = other.MainAssetBundleVersion;
        }

        public string MongoId
        {
            get { return _mongoId; }
            set { _mongoId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SeasonTitle
        {
            get { return _seasonTitle; }
            set { _seasonTitle = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string EpisodeId
        {
            get { return _episodeId; }
            set { _episodeId = value; }
        }

        public string MainIdentifier
        {
            // Lowercases the id, so a null id throws here and in AssetBundle.
            get { return _id.ToLower(); }
        }

        public bool Online
        {
            get { return _online; }
            set { _online = value; }
        }

        public int MainAssetBundleVersion
        {
            get { return _mainAssetBundleVersion; }
            set { _mainAssetBundleVersion = value; }
        }

        public AssetBundleData AssetBundle
        {
            get
            {
                // Built only while the stored descriptor has an empty name, then reused on later
                // reads.
                if (string.IsNullOrEmpty(_assetBundle.Name))
                    _assetBundle = new AssetBundleData(FormatNaming.Characters(MainIdentifier), MainAssetBundleVersion);
                return _assetBundle;
            }
        }

        public bool IsLock
        {
            get { return _isLock; }
            set { _isLock = value; }
        }

        public int ArcNumber
        {
            get { return _arcNumber; }
            set { _arcNumber = value; }
        }

        public int EpisodeNumber
        {
            get { return _episodeNumber; }
            set { _episodeNumber = value; }
        }

        public string ArcMongoId
        {
            get { return _arcMongoId; }
            set { _arcMongoId = value; }
        }

        public void Save(bool directSave)
        {
            // Keyed by name rather than id, so two characters with the same name share one saved
            // lock state.
            PlayerPrefs.SetInt(PlayerPrefsKey.CharactersLock(_name), _isLock ? 1 : 0);
            // Without directSave the value stays in memory until PlayerPrefs is saved elsewhere or
            // the application quits.
            if (directSave)
                PlayerPrefs.Save();
        }

        public void Load()
        {
            _isLock = PlayerPrefs.GetInt(PlayerPrefsKey.CharactersLock(_name), 1) == 1;
        }
    }
}
