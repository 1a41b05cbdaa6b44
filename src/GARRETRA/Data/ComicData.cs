/*
 * Holds one comic's content description: serialized id, title, lock, online and visibility flags,
 * bundle versions and quiz questions, plus runtime ids and numbers set by its users. The four
 * asset bundle descriptors are derived lazily from the lower-cased id and the matching version the
 * first time each is read with an empty name, then cached. The bundle-info constructor sets them
 * directly instead. SceneName returns the raw id, so a comic's scene is named after its id.
 */
using UnityEngine;
using GARRETRA.AssetBundleSystem;

namespace GARRETRA.Data
{
	[System.Serializable]
	public class ComicData
	{
		[SerializeField]
		private string _id;
		public string MongoId { get { return _mongoId; } set { _mongoId = value; } }
		public string ArcMongoId { get { return _arcMongoId; } set { _arcMongoId = value; } }
		public string Id { get { return _id; } set { _id = value; } }
		/// <summary>
		/// Lower-cases the id for bundle naming, so an Id of Comic01 gives comic01; reading it
		/// requires _id to be set.
		/// </summary>
		public string MainIdentifier { get { return _id.ToLower(); } }
		public string SeasonTitle { get { return _seasonTitle; } set { _seasonTitle = value; } }

		public int SceneAssetBundleVersion { get { return _sceneAssetBundleVersion; } set { _sceneAssetBundleVersion = value; } }
		public int UIAssetBundleVersion { get { return _UIAssetBundleVersion; } set { _UIAssetBundleVersion = value; } }
		public int ConfigurationAssetBundleVersion { get { return _configurationAssetBundleVersion; } set { _configurationAssetBundleVersion = value; } }

		public bool Online { get { return _online; } set { _online = value; } }

		/// <summary>
		/// The raw id, not lower-cased, so scene names keep the id's casing.
		/// </summary>
		public string SceneName { get { return _id; } }
		[SerializeField]
		private string _title;
		[SerializeField]
		private bool _isLock;
		[SerializeField]
		private bool _online;

		[SerializeField]
		private bool _show = true;

		/// <summary>
		/// Every bundle version starts at 1 until serialized data or a setter changes it.
		/// </summary>
		[SerializeField]
		private int _mainAssetBundleVersion = 1;
		[SerializeField]
		private int _sceneAssetBundleVersion = 1;
		[SerializeField]
		private int _UIAssetBundleVersion = 1;
		[SerializeField]
		private int _configurationAssetBundleVersion = 1;

		public string Title { get { return _title; } set { _title = value; } }
		public int MainAssetBundleVersion { get { return _mainAssetBundleVersion; } set { _mainAssetBundleVersion = value; } }
		private AssetBundleData _assetBundleNameForUI;
		private AssetBundleData _assetBundleNamesForComic;
		private AssetBundleData _assetBundleNameForScenes;
		private AssetBundleData _assetBundleNameForLevelConfiguration;

		/// <summary>
		/// Static, so one pair of quiz descriptors is shared by all ComicData instances.
		/// </summary>
		public static AssetBundleData AssetBundleNamesForMiniGameQuiz;
		public static AssetBundleData AssetBundleNamesForScenesQuiz;

		/// <summary>
		/// When the stored descriptor has a null or empty Name, this builds one from the
		/// lower-cased id and UIAssetBundleVersion and stores it. Later version changes do not
		/// affect it until the setter replaces it or its name is empty again.
		/// </summary>
		public AssetBundleData AssetBundleNameForUI { get { if(string.IsNullOrEmpty(_assetBundleNameForUI.Name)) { _assetBundleNameForUI = new AssetBundleData(FormatNaming.ComicsUI(MainIdentifier), UIAssetBundleVersion); } return _assetBundleNameForUI; } set { _assetBundleNameForUI = value; } }
		/// <summary>
		/// The lazy default uses MainAssetBundleVersion, as the bundleInfo
		/// constructor does for this same bundle.
		/// </summary>
		public AssetBundleData AssetBundleNamesForComic { get { if(string.IsNullOrEmpty(_assetBundleNamesForComic.Name)) { _assetBundleNamesForComic = new AssetBundleData(FormatNaming.Comics(MainIdentifier), MainAssetBundleVersion); } return _assetBundleNamesForComic; } set { _assetBundleNamesForComic = value; } }
		public AssetBundleData AssetBundleNameForScenes { get { if(string.IsNullOrEmpty(_assetBundleNameForScenes.Name)) { _assetBundleNameForScenes = new AssetBundleData(FormatNaming.ComicsScenes(MainIdentifier), SceneAssetBundleVersion); } return _assetBundleNameForScenes; } set { _assetBundleNameForScenes = value; } }
		/// <summary>
		/// Named with FormatNaming.ComicQuizIcons and versioned by ConfigurationAssetBundleVersion,
		/// following the same lazy build-and-cache rule as the other descriptors.
		/// </summary>
		public AssetBundleData AssetBundleNameForLevelConfiguration { get { if(string.IsNullOrEmpty(_assetBundleNameForLevelConfiguration.Name)) { _assetBundleNameForLevelConfiguration = new AssetBundleData(FormatNaming.ComicQuizIcons(MainIdentifier), ConfigurationAssetBundleVersion); } return _assetBundleNameForLevelConfiguration; } set { _assetBundleNameForLevelConfiguration = value; } }

		public bool Bonus { get { return _bonus; } set { _bonus = value; } }
		public bool IsLock { get { return _isLock; } set { _isLock = value; } }
		public bool Show { get { return _show; } set { _show = value; } }
		public QuizData[] QuizQuestions { get { return _quizQuestions; } set { _quizQuestions = value; } }

		[SerializeField]
		private bool _bonus;
		[SerializeField]
		private QuizData[] _quizQuestions;

		private ScriptableObject _levelConfigurationDummy;
		private Sprite _iconDummy;

		private string _mongoId;
		private string _seasonTitle;
		private string _arcMongoId;

		/// <summary>
		/// Both start at -1 until a caller sets them.
		/// </summary>
		private int _arcNumber = -1;
		private int _episodeNumber = -1;

		public int ArcNumber { get { return _arcNumber; } set { _arcNumber = value; } }
		public int EpisodeNumber { get { return _episodeNumber; } set { _episodeNumber = value; } }
		public ScriptableObject LevelConfigurationDummy { get { return _levelConfigurationDummy; } set { _levelConfigurationDummy = value; } }
		public Sprite IconDummy { get { return _iconDummy; } set { _iconDummy = value; } }

		public ComicData()
		{

		}

		public ComicData(ComicAssetBundleInfo bundleInfo)
		{
			Id 			= bundleInfo.Id;
			Title 		= bundleInfo.Title;

			// Names come from the bundle info's identifier and versions, so the lazy fallbacks are
			// not used for these; this object's own version fields stay at 1.
			AssetBundleNameForScenes 		= new AssetBundleData(FormatNaming.ComicsScenes(bundleInfo.MainIdentifier), bundleInfo.SceneAssetBundleVersion);
			AssetBundleNameForUI 			= new AssetBundleData(FormatNaming.ComicsUI(bundleInfo.MainIdentifier), bundleInfo.UIAssetBundleVersion);
			AssetBundleNamesForComic 		= new AssetBundleData(FormatNaming.Comics(bundleInfo.MainIdentifier), bundleInfo.MainAssetBundleVersion);
			AssetBundleNameForLevelConfiguration 		= new AssetBundleData(FormatNaming.ComicQuizIcons(bundleInfo.MainIdentifier), bundleInfo.ConfigurationAssetBundleVersion);

			// Bundle-described comics start unlocked; Bonus, Show and the ids not set here keep
			// their defaults.
			IsLock 				= false;

			Online 				= bundleInfo.Online;
		}
	}
}
