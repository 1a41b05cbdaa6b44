/*
 * Holds a comic's asset bundle description as serialized fields: its id, title, an online flag,
 * and one version number for each of its four bundles (main, scene, UI and configuration), each
 * starting at 1. The properties only read these fields; nothing here changes them after
 * deserialisation.
 */
using UnityEngine;

namespace GARRETRA.AssetBundleSystem
{
    /// <summary>
    /// The asset bundle description of a comic that a ComicData can be built from.
    /// </summary>
    [System.Serializable]
    public class ComicAssetBundleInfo
    {
        [SerializeField] private string _id;
        [SerializeField] private string _title;
        [SerializeField] private bool _online;
        [SerializeField] private int _mainAssetBundleVersion = 1;
        [SerializeField] private int _sceneAssetBundleVersion = 1;
        [SerializeField] private int _UIAssetBundleVersion = 1;
        [SerializeField] private int _configurationAssetBundleVersion = 1;

        public string Id { get { return _id; } }
        public string Title { get { return _title; } }
        /// <summary>
        /// Lowercased again on every read and never cached, so the id must be set before this is
        /// read.
        /// </summary>
        public string MainIdentifier { get { return _id.ToLower(); } }
        public bool Online { get { return _online; } }
        public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } }
        public int SceneAssetBundleVersion { get { return _sceneAssetBundleVersion; } }
        public int UIAssetBundleVersion { get { return _UIAssetBundleVersion; } }
        public int ConfigurationAssetBundleVersion { get { return _configurationAssetBundleVersion; } }
    }
}
