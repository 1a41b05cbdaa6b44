/*
 * Describes one season: its id, title, arc ids, bundle version, and special event and access
 * flags, plus a MongoId that is set but not serialized. The asset bundle descriptor is derived
 * lazily from the lowercased id through FormatNaming.Seasons.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class SeasonData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _title;
        [SerializeField] private string[] _arcs;
        [SerializeField] private bool _specialEvent;

        [SerializeField] private int _mainAssetBundleVersion = 1;
        /// <summary>
        /// Access defaults to true unless the full constructor sets it.
        /// </summary>
        [SerializeField] private bool _allowAccess = true;

        private string _mongoId;
        private AssetBundleData _assetBundle;

        public SeasonData()
        {
        }

        public SeasonData(string mongoId, string id, string title, string[] arcs, int mainAssetBundleVersion, bool specialEvent, bool allowAccess)
        {
            _mongoId = mongoId;
            _id = id;
            _title = title;
            _arcs = arcs;
            _mainAssetBundleVersion = mainAssetBundleVersion;
            _specialEvent = specialEvent;
            _allowAccess = allowAccess;
        }

        public bool SpecialEvent => _specialEvent;

        public bool AllowAccess => _allowAccess;

        public string Id => _id;

        public string Title => _title;

        public string[] Arcs => _arcs;

        public string MongoId
        {
            get => _mongoId;
            set => _mongoId = value;
        }

        public int MainAssetBundleVersion => _mainAssetBundleVersion;

        public string MainIdentifier => _id.ToLower();

        public AssetBundleData AssetBundle
        {
            get
            {
                // Built on first read when Name is null or empty and reused afterwards. Id must be
                // non-null here, because MainIdentifier lowercases it.
                if (string.IsNullOrEmpty(_assetBundle.Name))
                {
                    _assetBundle = new AssetBundleData(FormatNaming.Seasons(MainIdentifier), MainAssetBundleVersion);
                }

                return _assetBundle;
            }
        }
    }
}
