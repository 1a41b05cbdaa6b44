/*
 * Holds one arc's content data: identifiers, title, release and visibility flags, evaluation
 * questions and its list of episodes, plus lookups by id. The fields without SerializeField (the
 * mongo id, number, published flag and UI bundle record) are not written by Unity's serializer and
 * exist only at runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.Data
{
    [Serializable]
    public class ArcData
    {
        [SerializeField] private string _id;
        private string _mongoId;
        [SerializeField] private string _title;
        [SerializeField] private bool _release;
        /// <summary>
        /// An arc is visible by default, and its UI bundle version starts at 1.
        /// </summary>
        [SerializeField] private bool _show = true;
        [SerializeField] private int _UIAssetBundleVersion = 1;
        [SerializeField] private EvaluationData[] _evaluationQuestions;
        [SerializeField] private string[] _muatanEdukasi;
        [SerializeField] private string _kode;
        private AssetBundleData _assetBundleNameForUI;
        [SerializeField] List<EpisodeData> _episodes = new List<EpisodeData>();


        private int _number;
        private bool _published;

        public string MongoId
        {
            get => _mongoId;
            set => _mongoId = value;
        }

        public bool Published
        {
            get => _published;
            set => _published = value;
        }

        public EvaluationData[] EvaluationQuestions { get => _evaluationQuestions; set => _evaluationQuestions = value; }
        public string Title { get => _title; set => _title = value; }

        /// <summary>
        /// Lower-cased Id, which is used to build the UI bundle name.
        /// </summary>
        public string MainIdentifier
        {
            get => _id.ToLower();
        }

        /// <summary>
        /// True as soon as the list holds any episode, false when it is empty; the episodes
        /// themselves are not inspected.
        /// </summary>
        public bool IsSubscribed
        {
            get
            {
                foreach (EpisodeData e in _episodes)
                {
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool Release { get => _release; set => _release = value; }
        public int Number { get => _number; set => _number = value; }
        public bool Show { get => _show; set => _show = value; }

        /// <summary>
        /// Replaces a null list with an empty one on read, so this property never returns null. The
        /// other members read _episodes directly.
        /// </summary>
        public List<EpisodeData> Episodes { get { if (_episodes == null) { _episodes = new List<EpisodeData>(); } return _episodes; } set => _episodes = value; }

        public string Id { get => _id; set => _id = value; }

        public string[] MuatanEdukasi => _muatanEdukasi;
        public string Kode { get => _kode; set => _kode = value; }

        /// <summary>
        /// True only when every episode is online; an empty list counts as online.
        /// </summary>
        public bool Online
        {
            get
            {
                for (int i = 0; i < _episodes.Count; i++)
                {
                    if (!_episodes[i].Online) { return false; }
                }
                return true;
            }
        }

        /// <summary>
        /// Built lazily on first read. While the stored record has no name (the struct default), a
        /// new one is made from MainIdentifier and _UIAssetBundleVersion and kept. Changing
        /// UIAssetBundleVersion later does not rebuild it.
        /// </summary>
        public AssetBundleData AssetBundleNameForUI
        {
            get
            {
                if (string.IsNullOrEmpty(_assetBundleNameForUI.Name))
                {
                    _assetBundleNameForUI = new AssetBundleData(FormatNaming.PointAndClicksUI(MainIdentifier), _UIAssetBundleVersion);
                }

                return _assetBundleNameForUI;
            }
            set { _assetBundleNameForUI = value; }
        }

        public int UIAssetBundleVersion { get => _UIAssetBundleVersion; set => _UIAssetBundleVersion = value; }

        /// <summary>
        /// Linear search by exact, case-sensitive EpisodeId; returns the first match or null.
        /// </summary>
        public EpisodeData GetEpisode(string episodeId)
        {
            for (int i = 0; i < _episodes.Count; i++)
            {
                if (_episodes[i].EpisodeId == episodeId)
                {
                    return _episodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when there are no questions or no id matches.
        /// </summary>
        public EvaluationData GetEvaluation(string id)
        {
            if (_evaluationQuestions == null) { return null; }
            for (int i = 0; i < _evaluationQuestions.Length; i++)
            {
                if (_evaluationQuestions[i].Id == id)
                {
                    return _evaluationQuestions[i];
                }
            }

            return null;
        }
    }
}
