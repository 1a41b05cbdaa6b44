using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// A good-deed card of the catalogue. Mongo id, arc, season and numbers are set at runtime when
    /// the card is linked to its episode.
    /// </summary>
    [System.Serializable]
    public class KartuKebaikanData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private bool _online;
        [SerializeField] private int _mainAssetBundleVersion = 1;

        private string _mongoId;
        private string _arcMongoId;
        private string _seasonTitle;

        /// <summary>
        /// -1 means not yet assigned.
        /// </summary>
        private int _arcNumber = -1;
        private int _episodeNumber = -1;

        private AssetBundleData _assetBundle;

        public string Id { get { return _id; } set { _id = value; } }
        public string MongoId { get { return _mongoId; } set { _mongoId = value; } }
        public string ArcMongoId { get { return _arcMongoId; } set { _arcMongoId = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string SeasonTitle { get { return _seasonTitle; } set { _seasonTitle = value; } }
        public bool Online { get { return _online; } set { _online = value; } }
        public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } set { _mainAssetBundleVersion = value; } }
        public int ArcNumber { get { return _arcNumber; } set { _arcNumber = value; } }
        public int EpisodeNumber { get { return _episodeNumber; } set { _episodeNumber = value; } }

        /// <summary>
        /// Built on first read from the lowercased id and the version, then cached.
        /// </summary>
        public AssetBundleData AssetBundle
        {
            get
            {
                if (string.IsNullOrEmpty(_assetBundle.Name))
                {
                    _assetBundle = new AssetBundleData(FormatNaming.KartuKebaikan(_id.ToLower()), _mainAssetBundleVersion);
                }
                return _assetBundle;
            }
        }
    }
}
