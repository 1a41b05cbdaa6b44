/*
 * Holds the outcome of a season query: either an array of SeasonData, or an error code handed to
 * BaseActionResult through the int constructor. SeasonData is a getter-only record of one season's
 * ids, name, asset bundle version, arc ids and two flags, all set once in its constructor.
 */
using LansaRen.Core.Base;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA{

	public class GetSeasonsResult: BaseActionResult {

		/// <summary>
		/// Left null when the error constructor is used, so callers reading Seasons on a failed
		/// result get null.
		/// </summary>
		private SeasonData[] _seasons;

		public GetSeasonsResult (SeasonData[] seasons) {
			this._seasons = seasons;
		}

		public GetSeasonsResult(int errorCode): base(errorCode){}

		public SeasonData[] Seasons {
			get {
				return _seasons;
			}
		}
	}

	public class SeasonData {
		private string _id;
		private string _clientId;
		private string _name;
		private int _mainAssetBundleVersion;
		/// <summary>
		/// The array is stored by reference, so Arcs returns the caller's own array and any later
		/// change to it shows through.
		/// </summary>
		private string[] _arcs;
		private bool _specialEvent;
		private bool _allowAccess;

		public SeasonData (string id, string clientId, string name, int mainAssetBundleVersion, string[] arcs, bool specialEvent, bool allowAccess) {
			_id = id;
            _clientId = clientId;
			_name = name;
            _mainAssetBundleVersion = mainAssetBundleVersion;
			this._arcs = arcs;
			_specialEvent = specialEvent;
			_allowAccess = allowAccess;
		}

		public string Id{
			get {
				return _id;
			}
		}

		public string ClientId {
			get {
				return _clientId;
			}
		}

		public string Name {
			get {
				return _name;
			}
		}

		public int MainAssetBundleVersion {
			get {
				return _mainAssetBundleVersion;
			}
		}
			
		public string[] Arcs {
			get {
				return _arcs;
			}
		}

		public bool SpecialEvent {
			get {
				return _specialEvent;
			}
		}

		public bool AllowAccess {
			get {
				return _allowAccess;
			}
		}


		/// <summary>
		/// Summarizes the season by Id, ClientId and Name only.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[SeasonData : Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}

	}
}
