/*
 * Describes one mini game: ids, display name, scene name, two identifiers, four asset bundle
 * version numbers, an online flag and category names. Every value is set once in the constructor
 * and read back through getters, and nothing here parses server data or checks the values.
 */
namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA {
	public class MiniGameData {

		private string _id;
		private string _clientId;
		private string _name;
		private string _sceneName;
		private string _mainIdentifier;
		private string _configurationIdentifier;
		private int _mainAssetBundleVersion;
		private int _sceneAssetBundleVersion;
		private int _UIAssetBundleVersion;
		private int _configurationAssetBundleVersion;
		private bool _online;
		/// <summary>
		/// Held by reference; Categories hands out the same array the constructor received.
		/// </summary>
		private string[] _categories;

		/// <summary>
		/// Takes twelve positional arguments with several strings and ints side by side, so swapped
		/// arguments of the same type compile without warning. Callers must keep this exact order.
		/// </summary>
		public MiniGameData(string id, string clientId, string name, string sceneName, 
            string mainIdentifier, string configurationIdentifier, int mainAssetBundleVersion, 
            int sceneAssetBundleVersion, int UIAssetBundleVersion, int configurationAssetBundleVersion,
			bool online, string[] categories) 
        {
			_id = id;
			_clientId = clientId;
			_name = name;
			_sceneName = sceneName;
			_mainIdentifier = mainIdentifier;
			_configurationIdentifier = configurationIdentifier;
			_mainAssetBundleVersion = mainAssetBundleVersion;
			_sceneAssetBundleVersion = sceneAssetBundleVersion;
			// The parameter UIAssetBundleVersion hides the property of the same name, so the
			// right-hand side is the argument, not the getter.
			_UIAssetBundleVersion = UIAssetBundleVersion;
			_configurationAssetBundleVersion = configurationAssetBundleVersion;
			_online = online;
			_categories = categories;
        }

		public string Id{
			get {
				return _id;
			}
		}

		public string ClientId{
			get {
				return _clientId;
			}
		}

		public string Name{
			get {
				return _name;
			}
		}

		public string SceneName {
			get {
				return _sceneName;
			}
		}

		public string MainIdentifier{
			get {
				return _mainIdentifier;
			}
		}

		public string ConfigurationIdentifier {
			get {
				return _configurationIdentifier;
			}
		}

		public int MainAssetBundleVersion{
			get {
				return _mainAssetBundleVersion;
			}
		}

		public int SceneAssetBundleVersion {
			get {
				return _sceneAssetBundleVersion;
			}
		}

		public int UIAssetBundleVersion {
			get {
				return _UIAssetBundleVersion;
			}
		}

		public int ConfigurationAssetBundleVersion {
			get {
				return _configurationAssetBundleVersion;
			}
		}

		public bool Online {
			get {
				return _online;
			}
		}

		public string[] Categories {
			get {
				return _categories;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[MiniGameData: Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}

	}
}
