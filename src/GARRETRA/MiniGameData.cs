/*
 * Holds one mini game's catalogue entry and turns its identifiers and version numbers into the
 * asset bundle names the game is loaded from. Unity serializes the content fields; the Mongo id,
 * arc, episode, season and arc number are plain private fields that callers fill in at runtime.
 * Each bundle name is built from the main identifier on the first read of its property and cached
 * in a private field, so later reads return that same value.
 */
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// A mini game of the catalogue. The serialized fields come from the content; Mongo id, arc,
    /// episode and season are set at runtime when the game is linked to an episode.
    /// </summary>
    [System.Serializable]
    public class MiniGameData
    {
        /// <summary>
        /// This catalogue id comes from the content and is distinct from _mongoId, which is set at
        /// runtime and is what star saving looks up in an episode's mini-game list.
        /// </summary>
        [SerializeField] private string _id;
        [SerializeField] private string _title;
        [SerializeField] private string _sceneName;
        [SerializeField] private string _mainIdentifier;
        [SerializeField] private string _configurationIdentifier;
        [SerializeField] private string[] _categories;
        [SerializeField] private bool _online;
        [SerializeField] private bool _isPremium;

        /// <summary>
        /// Versions default to 1 when the content leaves them unset, and each one is paired with
        /// its own bundle name below.
        /// </summary>
        [SerializeField] private int _mainAssetBundleVersion = 1;
        [SerializeField] private int _sceneAssetBundleVersion = 1;
        [SerializeField] private int _UIAssetBundleVersion = 1;
        [SerializeField] private int _configurationAssetBundleVersion = 1;

        /// <summary>
        /// Without SerializeField, Unity does not save these private fields, so they start null on
        /// every load until a caller sets them.
        /// </summary>
        private string _mongoId;
        private string _arcId;
        private string _episodeId;
        private string _seasonTitle;

        /// <summary>
        /// -1 until the game is met in a season's arcs.
        /// </summary>
        private int _arcNumber = -1;

        /// <summary>
        /// These are the caches for the bundle properties below; an empty Name means a cache has
        /// not been built yet.
        /// </summary>
        private AssetBundleData _assetBundleNamesForMiniGame;
        private AssetBundleData _assetBundleNameForScenes;
        private AssetBundleData _assetBundleNameForUI;
        private AssetBundleData _assetBundleNameForLevelConfiguration;

        public string Id { get { return _id; } set { _id = value; } }
        /// <summary>
        /// UIStarScoreResult looks this id up in the episode's mini-game list to find the trophy
        /// index, and uses it as the key for grinding stars.
        /// </summary>
        public string MongoId { get { return _mongoId; } set { _mongoId = value; } }
        public string Title { get { return _title; } set { _title = value; } }
        public string SceneName { get { return _sceneName; } set { _sceneName = value; } }
        public string MainIdentifier { get { return _mainIdentifier; } set { _mainIdentifier = value; } }
        public string ConfigurationIdentifier { get { return _configurationIdentifier; } set { _configurationIdentifier = value; } }
        public string[] Categories { get { return _categories; } set { _categories = value; } }
        public bool Online { get { return _online; } set { _online = value; } }
        public bool IsPremium { get { return _isPremium; } set { _isPremium = value; } }

        public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } set { _mainAssetBundleVersion = value; } }
        public int SceneAssetBundleVersion { get { return _sceneAssetBundleVersion; } set { _sceneAssetBundleVersion = value; } }
        public int UIAssetBundleVersion { get { return _UIAssetBundleVersion; } set { _UIAssetBundleVersion = value; } }
        public int ConfigurationAssetBundleVersion { get { return _configurationAssetBundleVersion; } set { _configurationAssetBundleVersion = value; } }

        public string ArcId { get { return _arcId; } set { _arcId = value; } }
        public string EpisodeId { get { return _episodeId; } set { _episodeId = value; } }
        public string SeasonTitle { get { return _seasonTitle; } set { _seasonTitle = value; } }
        public int ArcNumber { get { return _arcNumber; } set { _arcNumber = value; } }

        /// <summary>
        /// The bundle names are built on first read from MainIdentifier and cached.
        /// </summary>
        public AssetBundleData AssetBundleNamesForMiniGame { get { if (string.IsNullOrEmpty(_assetBundleNamesForMiniGame.Name)) { _assetBundleNamesForMiniGame = new AssetBundleData(FormatNaming.MiniGames(_mainIdentifier), _mainAssetBundleVersion); } return _assetBundleNamesForMiniGame; } }
        /// <summary>
        /// Once a name is built, it ignores later changes to MainIdentifier or the version, because
        /// no setter clears the caches.
        /// </summary>
        public AssetBundleData AssetBundleNameForScenes { get { if (string.IsNullOrEmpty(_assetBundleNameForScenes.Name)) { _assetBundleNameForScenes = new AssetBundleData(FormatNaming.MiniGamesScenes(_mainIdentifier), _sceneAssetBundleVersion); } return _assetBundleNameForScenes; } }
        public AssetBundleData AssetBundleNameForUI { get { if (string.IsNullOrEmpty(_assetBundleNameForUI.Name)) { _assetBundleNameForUI = new AssetBundleData(FormatNaming.MiniGamesUI(_mainIdentifier), _UIAssetBundleVersion); } return _assetBundleNameForUI; } }

        /// <summary>
        /// A game without a configuration identifier has no level configuration bundle: the name
        /// stays empty.
        /// </summary>
        public AssetBundleData AssetBundleNameForLevelConfiguration
        {
            get
            {
                // Both checks are needed: with no configuration identifier nothing is built, and
                // each read tries again, so setting the identifier later still gives a name on the
                // next read.
                if (string.IsNullOrEmpty(_assetBundleNameForLevelConfiguration.Name) && !string.IsNullOrEmpty(_configurationIdentifier))
                {
                    _assetBundleNameForLevelConfiguration = new AssetBundleData(FormatNaming.MiniGamesLevelConfigurations(_mainIdentifier, _configurationIdentifier), _configurationAssetBundleVersion);
                }
                return _assetBundleNameForLevelConfiguration;
            }
        }
    }
}
