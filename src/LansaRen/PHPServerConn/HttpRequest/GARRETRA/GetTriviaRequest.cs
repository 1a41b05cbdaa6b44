/*
 * Requests the full trivia list with an empty body and converts each reply entry into a
 * TriviumData for one listener. OnRequestComplete reads the trivia array from Output and maps the
 * entries through processTrivium in order. OnRequestError passes errorAppCode instead.
 * GetTriviaResult carries either the array or the code, and TriviumData is a getter-only record.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

using LansaRen.Core.Util;
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.Base;

using DebugHelper = LansaRen.Core.Helper.DebugHelper;

namespace LansaRen.PHPServerConn.HttpRequest.GARRETRA {
	public class GetTriviaRequest : AppBaseRequest {

		public Action<GetTriviaResult> OnGetTriviaRequestCompleted;

		public GetTriviaRequest(){}

		/// <summary>
		/// No parameters are needed: an empty JSONObject is posted, and the bool from
		/// ProcessRequest is not returned to the caller.
		/// </summary>
		public void SendRequest(){
			JSONObject data = new JSONObject ();
			ProcessRequest (SingletonX<ServerSetting>.Instance.garretraGetTrivia, data);
		}

		protected override void OnRequestComplete ()
		{
			List<TriviumData> triviaList = new List<TriviumData> ();

			// The reply must carry trivia as an ArrayList of Hashtables. An empty list gives an
			// empty array, not null.
			ArrayList triviaAL = (ArrayList)this.Output["trivia"];
			for (int i = 0; i < triviaAL.Count; i++) {
				triviaList.Add (this.processTrivium ((Hashtable)triviaAL[i]));
			}

			if (OnGetTriviaRequestCompleted != null) {
				OnGetTriviaRequestCompleted (new GetTriviaResult (triviaList.ToArray ()));
			}
		}

		protected override void OnRequestError ()
		{
			base.OnRequestError ();
			if (OnGetTriviaRequestCompleted != null) {
				OnGetTriviaRequestCompleted(new GetTriviaResult(errorAppCode));
			}
		}

		/// <summary>
		/// The three string fields tolerate a missing key as null. main_asset_bundle_version,
		/// online and bonus are unboxed and throw if absent or of another type, such as a long for
		/// the version.
		/// </summary>
		private TriviumData processTrivium(Hashtable data){
			TriviumData trivium = new TriviumData ((string)data ["_id"], (string)data ["client_id"],
				(string)data ["name"], (int)data ["main_asset_bundle_version"],
				(bool)data ["online"], (bool)data ["bonus"]);
			return trivium;

		}
	}

	public class GetTriviaResult: Core.Base.BaseActionResult {

		/// <summary>
		/// Null for results built from an error code.
		/// </summary>
		private TriviumData[] _trivia;

		public GetTriviaResult (TriviumData[] trivia) {
			this._trivia = trivia;
		}

		public GetTriviaResult(int errorCode): base(errorCode){}

		public TriviumData[] Trivia {
			get {
				return _trivia;
			}
		}
	}

	public class TriviumData {
		private string _id;
		private string _clientId;
		private string _name;
		private int _mainAssetBundleVersion;
		private bool _online;
		private bool _bonus;

		public TriviumData (string id, string clientId, string name, int mainAssetBundleVersion, bool online, bool bonus) {
			_id = id;
            _clientId = clientId;
			_name = name;
            _mainAssetBundleVersion = mainAssetBundleVersion;
			_online = online;
			_bonus = bonus;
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

		public bool Online {
			get {
				return _online;
			}
		}

		public bool Bonus {
			get {
				return _bonus;
			}
		}


		public override string ToString ()
		{
			return string.Format ("[TriviumData: Id={0}, ClientId={1}, Name={2}]", Id, ClientId, Name);
		}

	}

}
