/*
 * Holds one episode's data as a Unity-serializable record. Serialized fields carry the episode id,
 * title, number, scene count and arrays of content ids. The arc ids, season title, scene names and
 * mini games are private unserialized fields filled in at runtime. Identifiers are built from the
 * arc id and episode id, and the asset bundle names and scene names are derived lazily from them
 * through FormatNaming, then cached. Mini games are registered through AddMiniGame, which stamps
 * each with this episode's ids and indexes it by its MongoId for GetMiniGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace GARRETRA.Data {

    [Serializable]
    public class EpisodeData {

		/// <summary>
		/// Set at runtime only, since its backing field has no SerializeField. AddMiniGame copies
		/// this value, not ArcId, into each mini game.
		/// </summary>
		public string ArcMongoId { 
			get { return _arcMongoId; }
			set { _arcMongoId = value; }
		}
		public string ArcId { 
			get { return _arcId; }
			set { _arcId = value; }
		}
		public bool Online {
			get { return _online; }
			set { _online = value; }
		}
		/// <summary>
		/// Starts as true unless serialized data sets it.
		/// </summary>
		[SerializeField] private bool _online = true;

		public string[] MuatanEdukasi { 
			get { return _muatanEdukasi; }
		}

		[SerializeField] private string _episodeId;
        [SerializeField] private string _title;
        [SerializeField] private int _episodeNumber;

        [SerializeField] private int _sceneCount;
        [SerializeField] private string[] _miniGames;
        [SerializeField] private string[] _rooms;
        [SerializeField] private string[] _characters;
        [SerializeField] private string[] _islamicEncyclopedias;

        [SerializeField] private string[] _foundCharacters;

        [SerializeField] private string _comic;
		[SerializeField] private string _trivium;
		[SerializeField] private string _kartuKebaikan;

		/// <summary>
		/// Joins the arc id and episode id with an underscore and keeps their case, unlike
		/// MainIdentifier; arc A1 and episode E2 give A1_E2.
		/// </summary>
		public string Id {
			get { return $"{_arcId}_{_episodeId}"; }
		}
		private string _subscribedKey {
			get { return $"Episode_Subscribed_{Id}"; } 
		}

        [SerializeField] private TrophyType _additionalTrophyType;

        [SerializeField] private int _mainAssetBundleVersion = 1;
        [SerializeField] private int _sceneAssetBundleVersion = 1;

        [SerializeField] private string[] _muatanEdukasi;

        /// <summary>
        /// Keyed by MiniGameData.MongoId, filled only through AddMiniGame and never serialized.
        /// </summary>
        Dictionary<string, MiniGameData> _miniGameDict = new Dictionary<string, MiniGameData>();
        AssetBundleData _assetBundleNamesForPointAndClick;
        AssetBundleData _assetBundleNameForScenes;

        /// <summary>
        /// Private and without SerializeField, so never serialized; ArcId must be set before
        /// MainIdentifier, the asset bundle properties or SceneNames are read.
        /// </summary>
        string _arcId;
        string _arcMongoId;
        string _seasonTitle;
        string[] _sceneNames;

        #region <Properties>

        public string Title {
            get { return _title; }
            set { _title = value; }
        }

        public string[] FoundCharacters {
            get { return _foundCharacters; }
            set { _foundCharacters = value; }
        }

        /// <summary>
        /// Lowercases both ids, so ArcId and EpisodeId must be non-null before this is read; arc A1
        /// and episode E2 give a1_e2.
        /// </summary>
        public string MainIdentifier {
            get { return FormatNaming.EpisodeMainIdentifier( _arcId, _episodeId ); }
        }

        public int SceneCount {
            get { return _sceneCount; }
            set { _sceneCount = value; }
        }

        public string[] Characters {
            get { return _characters; }
            set { _characters = value; }
        }

        public string SeasonTitle {
            get { return _seasonTitle; }
            set { _seasonTitle = value; }
        }

        public int EpisodeNumber {
            get { return _episodeNumber; }
            set { _episodeNumber = value; }
        }

        public string EpisodeId {
            get { return _episodeId; }
            set { _episodeId = value; }
        }

        public string Comic {
            get { return _comic; }
            set { _comic = value; }
        }

        public string[] Rooms {
            get { return _rooms; }
            set { _rooms = value; }
        }

        public string KartuKebaikan {
            get { return _kartuKebaikan; }
            set { _kartuKebaikan = value; }
        }

        public string Trivium {
            get { return _trivium; }
            set { _trivium = value; }
        }

        public string[] MiniGames {
            get { return _miniGames; }
            set { _miniGames = value; }
        }

        public string[] IslamicEncyclopedias {
            get { return _islamicEncyclopedias; }
            set { _islamicEncyclopedias = value; }
        }

        /// <summary>
        /// Built on first read and cached once its Name is non-empty; main identifier a1_e2 gives
        /// pointandclicks-a1_e2. The version is captured at that moment, so a later
        /// MainAssetBundleVersion change does not reach the cached value.
        /// </summary>
        public AssetBundleData AssetBundleNamesForPointAndClick {
            get {
                if ( string.IsNullOrEmpty( _assetBundleNamesForPointAndClick.Name ) ) {
                    _assetBundleNamesForPointAndClick = new AssetBundleData( FormatNaming.PointAndClicks( MainIdentifier ), _mainAssetBundleVersion );
                }
                return _assetBundleNamesForPointAndClick;
            }
        }

        /// <summary>
        /// Same lazy caching, giving pointandclicks-a1_e2-scenes with SceneAssetBundleVersion as it
        /// was on first read.
        /// </summary>
        public AssetBundleData AssetBundleNameForScenes {
            get {
                if ( string.IsNullOrEmpty( _assetBundleNameForScenes.Name ) ) {
                    _assetBundleNameForScenes = new AssetBundleData( FormatNaming.PointAndClicksScenes( MainIdentifier ), _sceneAssetBundleVersion );
                }
                return _assetBundleNameForScenes;
            }
        }

        /// <summary>
        /// Rebuilt whenever the array is null or empty, numbering scenes from 1 up to SceneCount;
        /// with SceneCount 3 it holds names for scenes 1, 2 and 3, each built from arc id, episode
        /// id and number. A SceneCount of 0 gives an empty array that is rebuilt on every read.
        /// </summary>
        public string[] SceneNames {
            get {
                if ( _sceneNames == null || _sceneNames.Length == 0 ) {
                    _sceneNames = new string[_sceneCount];
                    for ( int i = 0; i < _sceneNames.Length; i++ ) {
                        _sceneNames[i] = FormatNaming.EpisodeSceneName( _arcId, _episodeId, i + 1 );
                    }
                }
                return _sceneNames;
            }
            set {
                _sceneNames = value;
            }
        }

        public TrophyType AdditionalTrophyType {
            get { return _additionalTrophyType; }
            set { _additionalTrophyType = value; }
        }

        public int MainAssetBundleVersion {
            get { return _mainAssetBundleVersion; }
            set { _mainAssetBundleVersion = value; }
        }

        public int SceneAssetBundleVersion {
            get { return _sceneAssetBundleVersion; }
            set { _sceneAssetBundleVersion = value; }
        }

        #endregion

        /// <summary>
        /// A duplicate MongoId is logged and dropped, keeping the first registration. Accepted mini
        /// games get this episode's arc MongoId and episode id before being stored.
        /// </summary>
        public void AddMiniGame( MiniGameData miniGame ) {

            if ( _miniGameDict.ContainsKey( miniGame.MongoId ) ) {
                Debug.LogErrorFormat( "Episode : {0}, Has Duplicate Mini Game", miniGame.MongoId );
                return;
            }

            miniGame.ArcId = _arcMongoId;
            miniGame.EpisodeId = _episodeId;
            _miniGameDict.Add( miniGame.MongoId, miniGame );
        }

        /// <summary>
        /// Returns null for an unknown id; a null id throws from the dictionary lookup.
        /// </summary>
        public MiniGameData GetMiniGame( string id ) {
            if ( _miniGameDict.ContainsKey( id ) ) {
                return _miniGameDict[id];
            }
            return null;
        }

        public override string ToString() {
            return string.Format( "Episode : {0}", _arcId + " -> " + _episodeId );
        }
    }

}
