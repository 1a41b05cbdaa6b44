/*
 * Pairs an id with a main asset bundle version, which defaults to 1 when the parameterless
 * constructor is used.
 */
using UnityEngine;

namespace GARRETRA.Data
{
    [System.Serializable]
    public class CommonData
    {
        [SerializeField] private string _id;
        [SerializeField] private int _mainAssetBundleVersion = 1;
        
        public CommonData()
        {
        }

        public CommonData(string id, int mainAssetBundleVersion)
        {
            _id = id;
            _mainAssetBundleVersion = mainAssetBundleVersion;
        }

        public string Id
        {
            get => _id;
            set => _id = value;
        }

        /// <summary>
        /// Lowercases Id on every read and throws if Id is null, so Id must be set first.
        /// </summary>
        public string MainIdentifier => _id.ToLower();

        public int MainAssetBundleVersion
        {
            get => _mainAssetBundleVersion;
            set => _mainAssetBundleVersion = value;
        }
    }
}
