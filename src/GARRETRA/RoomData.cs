/*
 * Serializable record for a room: an id, an asset bundle version (1 unless set), an online flag
 * and an asset bundle descriptor built on demand. The bundle name comes from the lowercased id, so
 * Id must be set before MainIdentifier or AssetBundle is read; a null id throws in ToLower.
 */
using System;

namespace GARRETRA
{
    [Serializable]
    public class RoomData
    {
        [UnityEngine.SerializeField]
        private string _id;

        [UnityEngine.SerializeField]
        private string _mainIdentifier;

        [UnityEngine.SerializeField]
        private int _mainAssetBundleVersion = 1;

        private bool _online;
        private AssetBundleData _assetBundle;

        public string Id { get { return _id; } set { _id = value; } }
        public string MainIdentifier { get { return _id.ToLower(); } }
        public int MainAssetBundleVersion
        {
            get
            {
                return _mainAssetBundleVersion;
            }
            set
            {
                _mainAssetBundleVersion = value;
            }
        }

        public AssetBundleData AssetBundle
        {
            get
            {
                // The descriptor is rebuilt whenever Name is empty, and the version is read at
                // that moment. A later MainAssetBundleVersion change does not reach a descriptor
                // that already has a name.
                if (string.IsNullOrEmpty(_assetBundle.Name))
                {
                    _assetBundle = new AssetBundleData(FormatNaming.PointAndClicksRoom(MainIdentifier), MainAssetBundleVersion);
                }

                return _assetBundle;
            }
        }

        public bool Online { get { return _online; } set { _online = value; } }
    }
}
